// Stands in for the third-party (SNS+) sign-in service that account binding asks for an account: a plain service in
// memory, no network. The first sign-in of an id registers it with its password; later ones must give that password.
using System.Collections.Generic;

namespace LordeVia.SDK
{
    public static class ThirdPartySignIn
    {
        private static readonly List<string> _ids = new List<string>();
        private static readonly List<string> _passwords = new List<string>();

        // The third party's account id of id, or 0 when the password is wrong.
        public static long SignIn(string id, string password)
        {
            int index = _ids.IndexOf(id);
            if (index < 0)
            {
                _ids.Add(id);
                _passwords.Add(password);
                index = _ids.Count - 1;
            }
            return _passwords[index] == password ? index + 1 : 0;
        }
    }
}
