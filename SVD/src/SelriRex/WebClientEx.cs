/*
 * Extends WebClient so that every request made by one instance shares one cookie container, which
 * lets cookies from earlier responses go out with later requests.
 */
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

        /// <summary>
        /// Sets the form content type on POSTs, which matches GetUrlEncodedData output, and adds
        /// gzip decoding and a fixed user agent.
        /// </summary>
        protected override WebRequest GetWebRequest(Uri address)
        {
            HttpWebRequest request = base.GetWebRequest(address) as HttpWebRequest;
            if (request.Method == "POST")
            {
                request.ContentType = "application/x-www-form-urlencoded";
            }
            request.AutomaticDecompression = DecompressionMethods.GZip;
            request.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 6.1; en-US; rv:1.9.2.12) Gecko/20101026 Firefox/3.6.12";
            request.CookieContainer = this.Cookies;
            // The timeout is in milliseconds, so 10000 is ten seconds.
            request.Timeout = 10000;
            return request;
        }

        public CookieContainer Cookies { get; set; }
    }
}
