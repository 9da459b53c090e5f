/*
 * Groups three strings, Url, Data and ContentType, so they can be passed as one object. Each
 * property reads and writes its own private field with no checks, and all three start as null.
 */
using talnenia.Controller;
using System.Web;

namespace talnenia.Controller
{
    public class WebRequestParam
    {
        private string url;
        private string data;
        private string contentType;

        public string Url 
        { 
            get {return url;}
            set {url = value;}
        }
        
        public string Data 
        { 
            get {return data;}
            set {data = value;}
        }

        public string ContentType
        {
            get { return contentType; }
            set { contentType = value; }
        }
    }
}
