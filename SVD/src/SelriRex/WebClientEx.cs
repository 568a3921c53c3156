namespace SelriRex
{
    using System;
    using System.Net;

    public class WebClientEx : WebClient
    {
        public WebClientEx()
        {
            this.Cookies = new CookieContainer();
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            HttpWebRequest request1 = base.GetWebRequest(address) as HttpWebRequest;
            if (request1.Method == "POST")
            {
                request1.ContentType = "application/x-www-form-urlencoded";
            }
            request1.AutomaticDecompression = DecompressionMethods.GZip;
            request1.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.1; en-US; rv:1.9.2.12) Gecko/20101026 Firefox/3.6.12";
            // One container is shared by every request, so cookies from earlier replies are sent
            // with later ones.
            request1.CookieContainer = this.Cookies;
            // In milliseconds, so 10 seconds.
            request1.Timeout = 10000;
            return request1;
        }

        public CookieContainer Cookies { get; set; }
    }
}
