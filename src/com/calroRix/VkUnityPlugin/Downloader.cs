/*
 * Runs a download as a coroutine on this component. download starts _download, which creates a WWW
 * for the url, waits until it is done, then passes the request with DownloadResult set to
 * onFinished, whether or not it failed.
 */
using System;
using System.Collections;
using UnityEngine;

namespace com.calroRix.VkUnityPlugin {
    public class DownloadRequest {
        public string url;
        public Action<DownloadRequest> onFinished;
        public WWW DownloadResult;
    }

    public class Downloader : MonoBehaviour {
        public void download(DownloadRequest r) {
            StartCoroutine(_download(r));
        }

        IEnumerator _download(DownloadRequest r) {
            r.DownloadResult = new WWW(r.url);
            yield return r.DownloadResult;
            r.onFinished(r);
        }
    }
}
