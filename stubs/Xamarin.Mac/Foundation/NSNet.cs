// Plain stand-in for Xamarin.Mac's Foundation URL classes (macOS only): URLs, requests, responses and cookies.
using System;
using System.Collections.Generic;

namespace Foundation
{
    public class NSUrl : NSObject
    {
        private readonly Uri uri;

        public NSUrl(string urlString)
        {
            Uri.TryCreate(urlString, UriKind.RelativeOrAbsolute, out uri);
            AbsoluteString = urlString;
        }

        public NSUrl(string path, bool isDir) : this(new Uri(System.IO.Path.GetFullPath(path) + (isDir ? "/" : string.Empty)).AbsoluteUri)
        {
        }

        public string AbsoluteString { get; }

        public string RelativePath => Path;

        public bool IsFileUrl => uri != null && uri.IsAbsoluteUri && uri.IsFile;

        public string Path => uri != null && uri.IsAbsoluteUri ? uri.LocalPath : AbsoluteString;

        public string Host => uri != null && uri.IsAbsoluteUri ? uri.Host : null;

        public string Query => uri != null && uri.IsAbsoluteUri ? uri.Query.TrimStart('?') : null;

        public static NSUrl CreateFileUrl(string[] pathComponents)
        {
            return new NSUrl(new Uri(System.IO.Path.Combine(pathComponents)).AbsoluteUri);
        }

        public static NSUrl FromFilename(string url)
        {
            return new NSUrl(new Uri(System.IO.Path.GetFullPath(url)).AbsoluteUri);
        }

        public override string ToString()
        {
            return AbsoluteString;
        }

        public override bool Equals(object obj)
        {
            return obj is NSUrl other && other.AbsoluteString == AbsoluteString;
        }

        public override int GetHashCode()
        {
            return AbsoluteString?.GetHashCode() ?? 0;
        }
    }

    public class NSUrlRequest : NSObject
    {
        public NSUrlRequest()
        {
        }

        public NSUrlRequest(NSUrl url)
        {
            Url = url;
        }

        public NSUrl Url { get; set; }

        public NSUrl MainDocumentURL { get; set; }

        public NSDictionary Headers { get; set; } = new NSMutableDictionary();

        public string HttpMethod { get; set; } = "GET";

        // as Foundation's: a mutable copy is an NSMutableUrlRequest with the same URL, headers and method
        public override NSObject MutableCopy()
        {
            return new NSMutableUrlRequest(Url) { MainDocumentURL = MainDocumentURL, Headers = new NSMutableDictionary(Headers, true), HttpMethod = HttpMethod };
        }
    }

    public class NSMutableUrlRequest : NSUrlRequest
    {
        public NSMutableUrlRequest()
        {
        }

        public NSMutableUrlRequest(NSUrl url) : base(url)
        {
        }
    }

    public class NSUrlResponse : NSObject
    {
        public NSUrl Url { get; set; }

        public string MimeType { get; set; }

        public string SuggestedFilename { get; set; }
    }

    public class NSHttpUrlResponse : NSUrlResponse
    {
        public nint StatusCode { get; set; }
    }

    public class NSHttpCookie : NSObject
    {
        public NSHttpCookie(string name, string value, string path, string domain)
        {
            Name = name;
            Value = value;
            Path = path;
            Domain = domain;
        }

        public string Name { get; }

        public string Value { get; }

        public string Path { get; }

        public string Domain { get; }
    }

    public class NSHttpCookieStorage : NSObject
    {
        private readonly List<NSHttpCookie> cookies = new List<NSHttpCookie>();

        public static NSHttpCookieStorage SharedStorage { get; } = new NSHttpCookieStorage();

        public NSHttpCookie[] Cookies => cookies.ToArray();

        public void SetCookie(NSHttpCookie cookie)
        {
            // Replaces an existing cookie matched by name and domain only, whereas Foundation also
            // compares the path when deciding which cookie to replace.
            cookies.RemoveAll(c => c.Name == cookie.Name && c.Domain == cookie.Domain);
            cookies.Add(cookie);
        }

        public void DeleteCookie(NSHttpCookie cookie)
        {
            cookies.Remove(cookie);
        }

        public NSHttpCookie[] CookiesForUrl(NSUrl url)
        {
            // Matches by domain suffix alone and ignores the cookie's path, which Foundation also
            // matches against the URL's path.
            return cookies.FindAll(c => url.Host != null && url.Host.EndsWith(c.Domain.TrimStart('.'), StringComparison.OrdinalIgnoreCase)).ToArray();
        }
    }
}
