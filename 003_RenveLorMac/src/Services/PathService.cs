/*
 * Strips an image key up to its first slash, so "icons/pen.png" gives "pen.png"; a key without a
 * slash is returned unchanged.
 */
using RenveLor.Core.Services;
using MvvmCross.Platform;
using System;

namespace RenveLor.Mac.Services
{
    class PathService : IPathService
    {
        public string GetImagePath(string key)
        {
            var index = key.IndexOf('/');
            if(index != -1)
            {
                return key.Substring((index + 1));
            }
            return key;
        }
    }

}
