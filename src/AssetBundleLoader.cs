/*
 * Loads asset bundles over WWW inside Unity coroutines, taking URL, cache version and cache
 * permission from an ILoadContent delegate and reporting start, per-frame progress, failure or
 * loaded data back to it. The list variant finishes each URL before starting the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ru.cyvomex.tanks;

public class AssetBundleLoader {

	private ILoadContent m_delegateLoadContent;

	/// <summary>
	/// Request of the load in progress; disposed and set to null when that load ends.
	/// </summary>
	private WWW m_download;
	private string m_error;

	public AssetBundleLoader(ILoadContent delegateLoadContent) {
		m_delegateLoadContent = delegateLoadContent;
	}

	public IEnumerator LoadBundleByList(List<string> urls) {
		foreach(string url in urls) {
			yield return LoadBundle(url);
		}
	}

	public IEnumerator LoadBundle() {
		string url = m_delegateLoadContent.GetUrlForLoading();

		yield return LoadBundle(url);
	}

	public IEnumerator LoadBundle(string url) {
		Debug.Log("[Asset Bundle Loader] Start load url "+url);
		
		int version = m_delegateLoadContent.GetVersionContent ();
		bool useCache = m_delegateLoadContent.MayBeUsedCache () && Caching.enabled;

		m_delegateLoadContent.HandleStartLoading ();

		if (useCache) {
			// Wait until cache is ready
			while (!Caching.ready)
				yield return null;
			
			// A bundle cached under a different version number is downloaded again.
			m_download = WWW.LoadFromCacheOrDownload(url, version);
			
		} else {
			
			m_download = new WWW (url);
		}

		// Wait for download or result
		while (!m_download.isDone && string.IsNullOrEmpty(m_download.error)) {
			
			// Update progress
			m_delegateLoadContent.HandleProgress (m_download.progress);
			
			// Wait
			yield return null;
		}
		
		m_error = m_download.error;

		if(!string.IsNullOrEmpty(m_error)) {
			Debug.LogError(m_error);
			m_delegateLoadContent.HandleFailed(m_error);
		} else {

			// The WWW is disposed right after this call returns, so the handler must take what it
			// needs from it first.
			m_delegateLoadContent.HandleLoadData(m_download);
		}

		m_download.Dispose();
		m_download = null;	
	}

}
