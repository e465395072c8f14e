using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Common_Scripts
{
    public static class WWWWithUSerKey
    {
        /// <summary>
        /// Posts the data to the url with the player's key (Game.memberId) added to the headers.
        /// </summary>
        public static WWW WebRequestWithUserKey(string url, byte[] data, Dictionary<string, string> headers)
        {
            headers["UserKey"] = Game.memberId;
            return new WWW(url, data, headers);
        }
    }
}
