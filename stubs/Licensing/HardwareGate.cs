// Stand-in for the licence service's machine gate, written for this project. It gives this machine a request code
// and refuses it: no code is stored, none is accepted.
using System;
using System.Security.Cryptography;
using System.Text;

using MelriZa.Abstractions.Interfaces.Auth;

namespace Licensing
{
    public class HardwareGate : IHardwareGate
    {
        /// <summary>The first 16 hex digits of the SHA-256 of the machine's name, in groups of four.</summary>
        public string RequestCode
        {
            get
            {
                string hex = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)));
                return string.Join("-", hex.Substring(0, 4), hex.Substring(4, 4), hex.Substring(8, 4), hex.Substring(12, 4));
            }
        }

        /// <summary>Held for this run only; never saved and never consulted.</summary>
        public string UserAuthCode { get; set; }

        public bool IsAuthCodeStored() => false;

        public bool IsAuthorized() => false;
    }
}
