// Replacement for Prism 4.1's Microsoft.Practices.Prism.Regions.NavigationContext.
using System;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// One navigation request: its target Uri, the query parameters of that Uri and the navigation
    /// service (and so the region) that carries it out.
    /// </summary>
    public class NavigationContext
    {
        public NavigationContext(IRegionNavigationService navigationService, Uri uri)
        {
            this.NavigationService = navigationService;
            this.Uri = uri;
            this.Parameters = new UriQuery(GetQuery(uri));
        }

        public IRegionNavigationService NavigationService { get; private set; }

        public Uri Uri { get; private set; }

        /// <summary>
        /// The parameters of the Uri's query string ("View?id=1" gives Parameters["id"] == "1").
        /// </summary>
        public UriQuery Parameters { get; private set; }

        /// <summary>
        /// The Uri without its query: the name of the target view.
        /// </summary>
        internal static string GetPath(Uri uri)
        {
            var path = uri.IsAbsoluteUri ? uri.AbsolutePath : uri.OriginalString;
            var index = path.IndexOf('?');
            if (index >= 0)
            {
                path = path.Substring(0, index);
            }

            return path.Trim('/');
        }

        private static string GetQuery(Uri uri)
        {
            if (uri == null)
            {
                return null;
            }

            if (uri.IsAbsoluteUri)
            {
                return uri.Query;
            }

            var index = uri.OriginalString.IndexOf('?');
            return index < 0 ? null : uri.OriginalString.Substring(index + 1);
        }
    }
}
