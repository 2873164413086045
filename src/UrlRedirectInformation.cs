/*
 * Pairs a URL with a checksum string in a serializable holder whose properties pass values through
 * unchanged, with no validation.
 */
using System;

namespace Landeno.Catalogues.Update
{
    [Serializable]
    public class UrlRedirectInformation
    {
        private string m_Url;
        private string m_UrlCheckSum;

        public string Url
        {
            get { return m_Url; }
            set { m_Url = value; }
        }

        public string UrlCheckSum
        {
            get { return m_UrlCheckSum; }
            set { m_UrlCheckSum = value; }
        }
    }
}
