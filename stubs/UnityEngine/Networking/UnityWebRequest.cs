// Stands in for the engine's web requests (UnityEngine.Networking): multipart POSTs, to this machine (loopback) only.
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>A part of a multipart form.</summary>
    public interface IMultipartFormSection
    {
        /// <summary>The field name, or null.</summary>
        string sectionName { get; }

        /// <summary>The raw content.</summary>
        byte[] sectionData { get; }

        /// <summary>The content's MIME type.</summary>
        string contentType { get; }
    }

    /// <summary>A text part of a multipart form.</summary>
    public class MultipartFormDataSection : IMultipartFormSection
    {
        /// <summary>An unnamed part holding data as UTF-8 text.</summary>
        public MultipartFormDataSection(string data)
        {
            sectionData = Encoding.UTF8.GetBytes(data);
        }

        /// <summary>The field name, or null.</summary>
        public string sectionName { get; }

        /// <summary>The text as UTF-8 bytes.</summary>
        public byte[] sectionData { get; }

        /// <summary>Plain UTF-8 text.</summary>
        public string contentType
        {
            get { return "text/plain; encoding=utf-8"; }
        }
    }

    /// <summary>An HTTP request; only loopback addresses are reached.</summary>
    public class UnityWebRequest
    {
        private readonly System.Uri uri;
        private readonly HttpContent content;
        private Task sending;
        private string failure;
        private bool networkFailure;

        private UnityWebRequest(System.Uri uri, HttpContent content)
        {
            this.uri = uri;
            this.content = content;
        }

        /// <summary>A POST of the sections as multipart/form-data.</summary>
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections)
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            foreach (IMultipartFormSection section in multipartFormSections)
            {
                ByteArrayContent part = new ByteArrayContent(section.sectionData);
                part.Headers.ContentType = MediaTypeHeaderValue.Parse(section.contentType);
                if (section.sectionName != null)
                {
                    form.Add(part, section.sectionName);
                }
                else
                {
                    form.Add(part);
                }
            }
            return new UnityWebRequest(new System.Uri(uri), form);
        }

        /// <summary>Sends the request; a coroutine that yields the operation waits for the answer.</summary>
        public AsyncOperation Send()
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, uri) { Content = content };
            sending = LocalHttp.Send(uri, request, (body, error) =>
            {
                failure = error;
                networkFailure = error != null && body == null;
            });
            return new AsyncOperation(() => sending.IsCompleted);
        }

        /// <summary>True when the request could not be made (refused or no connection).</summary>
        public bool isNetworkError
        {
            get { return networkFailure; }
        }

        /// <summary>Why the request failed, or null.</summary>
        public string error
        {
            get { return failure; }
        }
    }
}
