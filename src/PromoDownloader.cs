/*
 * Loads data and reports the outcome to a delegate, either HandleFailed with an error message or a
 * handler with the loaded data. Load fetches a URL with WWW inside a coroutine. LoadFromFile reads
 * a TextAsset from Resources at once. CheckConnect only sets m_connection after probing a fixed
 * address.
 */
using System;
using System.Collections;
using UnityEngine;



internal class PromoDownloader {


	public bool m_connection;
	public string m_lastResponse ;
	public string m_error;
    private IPromoDelegateDownloader m_delegateDownloader; 
	
	public PromoDownloader(IPromoDelegateDownloader delegateDownloader) {
		m_delegateDownloader = delegateDownloader;
	}
	
	public IEnumerator Load(string url) {
		
		WWW www = new WWW(url);
			
		yield return www;
		
		// Keeps waiting frames until the request finishes or reports an error.
		while( !www.isDone && string.IsNullOrEmpty(www.error) ) {
			yield return null;
		}
		m_error = www.error;
		if( !string.IsNullOrEmpty(m_error) ) {
			m_delegateDownloader.HandleFailed(m_error);
		} else {

            m_delegateDownloader.HandleLoadData(www);
			
		}

        // Runs after the handler returns, so the handler must read everything it needs from www
        // before then.
        www.Dispose();
		
	}
	
	public IEnumerator CheckConnect() {
	
		WWW www = new WWW("http://www.google.com");
		yield return www;
		
		
		if(www.error !=null)
			{
				m_connection = false;
			}
		else
			{
				m_connection = true;
			}
		www.Dispose();
	}


    public void LoadFromFile(String path)
    {
        try
        {
            TextAsset txtAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));

            m_delegateDownloader.HandleLoadDataFile(txtAsset);

        }
        catch (Exception ex) {
            m_delegateDownloader.HandleFailed(ex.Message);
        }
    }
};
