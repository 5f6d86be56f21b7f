/*
 * Loads an image for a URL through a disk cache in persistentDataPath/ImageCache, named by the URL
 * string's hash code. CreateSingleton makes a new GameObject with this component on every call and
 * stores the URL and path. SetAsyncImage then either downloads the image and caches it, or reads
 * the cached file through a file URL. In both cases the WWW is passed to the callback, then
 * disposed, and the helper object destroys itself.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
namespace DMImgLoad
{
    public class AsyncImageDownload : MonoBehaviour
    {
        private string _url = string.Empty;
        string path;
        public Texture2D placeholder;
        public static AsyncImageDownload CreateSingleton(string url)
        {
            // Creating the directory before any download lets File.WriteAllBytes succeed on the
            // first cache write.
            if (!Directory.Exists(Application.persistentDataPath + "/ImageCache/"))
                Directory.CreateDirectory(Application.persistentDataPath + "/ImageCache/");

            GameObject go = new GameObject("UKLoadImage");
            go.AddComponent<AsyncImageDownload>();
            AsyncImageDownload sa = go.GetComponent<AsyncImageDownload>();
            sa.SetUrlAndPath(url);
            return sa;
        }

        void SetUrlAndPath(string url)
        {
            _url = url;
            // Not in a field initializer: Unity refuses the data path while it constructs the component.
            path = Application.persistentDataPath + "/ImageCache/";
        }

        public void SetAsyncImage(Action<WWW> OnFinish = null)
        {
            // A cached file exists only after an earlier download finished without error, so its
            // presence alone decides the path.
            if (!File.Exists(path + _url.GetHashCode()))
            {
                StartCoroutine(DownloadImage(OnFinish));
            }
            else
            {
                StartCoroutine(LoadLocalImage(OnFinish));
            }
        }

        IEnumerator DownloadImage(Action<WWW> OnFinish)
        {
            WWW www = new WWW(_url); yield return www;
            Texture2D image = www.texture;
            byte[] pngData = image.EncodeToPNG();
            // A failed download is not cached, so the next request tries again.
            if (string.IsNullOrEmpty(www.error))
                File.WriteAllBytes(path + _url.GetHashCode(), pngData);
            if (OnFinish != null)
                OnFinish(www);
            // Disposed right after the callback, so the callback must take what it needs from www
            // before returning.
            www.Dispose();
            Destroy(this.gameObject);
        }

        IEnumerator LoadLocalImage(Action<WWW> OnFinish)
        {
            // The file URL lets the same WWW type read the cached PNG from disk.
            string filePath = "file:///" + path + _url.GetHashCode();
            Debug.Log("getting local image:" + filePath);
            WWW www = new WWW(filePath); yield return www;
            if (OnFinish != null)
                OnFinish(www);
            www.Dispose();
            // Each helper object lasts for exactly one request.
            Destroy(this.gameObject);
        }
    }
}
