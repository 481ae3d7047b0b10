/*
 * Plain holder for a user's identifier, display name and profile link.
 */
using UnityEngine;

namespace Service.Backend
{
    public class UserInfo
    {
        public string id;
        public string name;
        public string profileLink;
    }
}
