using System.Collections;
using UnityEngine;
using ru.cyvomex.tanks;
using System.Collections.Generic;

public class ResourceService {

    /// <summary>
    /// The download is disposed right after it completes; only the cache keeps the bundle.
    /// </summary>
    public IEnumerator GetBundle(string link, int version = 5) {
        WWW download = WWW.LoadFromCacheOrDownload(link, version);

        yield return download;
        download.Dispose();
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
