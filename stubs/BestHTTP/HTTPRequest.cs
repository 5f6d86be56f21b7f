// Stand-in for BestHTTP: HTTPRequest posts its fields (multipart when binary data is added) with
// HttpClient on a worker thread; the callback runs on the main thread in a later frame. The
// connection goes through the project's HTTPConnectionStates and is handed back through
// HTTPConnectionRecycledDelegate.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public abstract class ConnectionBase : IDisposable
    {
        internal HTTPConnectionStates State = HTTPConnectionStates.Initial;
        internal HTTPConnectionRecycledDelegate OnRecycled;

        public virtual void Dispose()
        {
            State = HTTPConnectionStates.Closed;
        }
    }

    sealed class HttpClientConnection : ConnectionBase
    {
        /// <summary>
        /// Requests give up after 30 seconds in this stub, while BestHTTP's default request Timeout
        /// is 60 seconds.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public async Task<HTTPResponse> Process(HTTPRequest request)
        {
            State = HTTPConnectionStates.Processing;
            try
            {
                HttpContent content;
                if (request.binaries.Count > 0)
                {
                    var multipart = new MultipartFormDataContent();
                    request.fields.ForEach(f => multipart.Add(new StringContent(f.Value), f.Key));
                    request.binaries.ForEach(b => multipart.Add(new ByteArrayContent(b.Value), b.Key, b.Key));
                    content = multipart;
                }
                else
                {
                    content = new FormUrlEncodedContent(request.fields);
                }
                var message = new HttpRequestMessage(new HttpMethod(request.MethodType.ToString().ToUpperInvariant()), request.Uri);
                if (request.MethodType != HTTPMethods.Get && request.MethodType != HTTPMethods.Head)
                {
                    message.Content = content;
                }
                using (HttpResponseMessage reply = await client.SendAsync(message))
                {
                    byte[] data = await reply.Content.ReadAsByteArrayAsync();
                    return new HTTPResponse((int)reply.StatusCode, data);
                }
            }
            catch (Exception e)
            {
                // A failed request reaches the callback with a null response, as in BestHTTP;
                // BestHTTP also records the error in the request's Exception and State, which this
                // stub's HTTPRequest does not have.
                Debug.Log("Request finished with error: " + e.Message);
                return null;
            }
            finally
            {
                State = HTTPConnectionStates.Free;
                OnRecycled?.Invoke(this);
            }
        }
    }

    public sealed class HTTPRequest
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<KeyValuePair<string, byte[]>> binaries = new List<KeyValuePair<string, byte[]>>();
        readonly OnRequestFinishedDelegate callback;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            this.callback = callback;
        }

        public Uri Uri { get; private set; }
        public HTTPMethods MethodType { get; private set; }

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddBinaryData(string fieldName, byte[] content)
        {
            binaries.Add(new KeyValuePair<string, byte[]>(fieldName, content));
        }

        public HTTPRequest Send()
        {
            var connection = new HttpClientConnection();
            connection.OnRecycled = c => c.Dispose();
            Action<Action> post = Engine.PostSinceNow();
            connection.Process(this).ContinueWith(t => post(() =>
            {
                if (callback != null)
                {
                    callback(this, t.Result);
                }
            }));
            return this;
        }
    }

    public class HTTPResponse
    {
        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        public int StatusCode { get; private set; }
        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get { return System.Text.Encoding.UTF8.GetString(Data); }
        }
    }
}
