/*
 * Fetches an update.php XML document from the address CommonFuns.getFCAvailableURL returns and
 * copies the child values of the Soft element named FlyClock into the public string fields.
 * CheckNewVersion returns true once the document is read and scanned, and false on a WebException.
 * Callers read the fields only after it returns.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.Diagnostics;

namespace FlyClock
{
    class NewVersion
    {
        string SoftName = "FlyClock";
        public string newVersonP = "";
        public string newVersonA = "";
        public string UpDate = "";
        public string downloadURL = "";
        public bool CheckNewVersion()
        {
            string updateURL = CommonFuns.getFCAvailableURL() + "/update.php";
            // ServicePointManager settings are process-wide, so this protocol list and the
            // callback below also apply to every other request in the process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            // The server certificate is accepted only when there are no SSL policy errors.
            ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback((sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None; });

            WebRequest req = WebRequest.Create(updateURL);
            HttpWebResponse rsp = null;
            try
            {
                rsp = (HttpWebResponse)req.GetResponse();
                using (StreamReader sr = new StreamReader(rsp.GetResponseStream(), Encoding.GetEncoding("utf-8")))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    // With no resolver, external DTDs and entities are not fetched while loading.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(sr);
                    // The root must hold an Update element, and its direct children are scanned.
                    // Only WebException is caught, so XML errors reach the caller.
                    foreach (XmlNode node in xmlDoc.SelectSingleNode("Update"))
                    {
                        // The Name attribute is matched case-insensitively, so "flyclock" also
                        // matches.
                        if (node.Name == "Soft" && node.Attributes["Name"].Value.ToLower() == SoftName.ToLower())
                        {
                            // If several matching Soft nodes exist, later values overwrite earlier
                            // ones, and absent elements leave a field at its previous value.
                            foreach (XmlNode node1 in node)
                            {
                                if (node1.Name == "VersonP") { newVersonP = node1.InnerText; }
                                if (node1.Name == "VersonA") { newVersonA = node1.InnerText; }
                                if (node1.Name == "DownLoadURL") { downloadURL = node1.InnerText; }
                                if (node1.Name == "UpDate") { UpDate = node1.InnerText; }
                            }
                        }
                    }

                    // True means only that the document was read and scanned, even if no Soft node
                    // matched.
                    return true;
                }
            }
            catch (WebException ex)
            {
                Trace.WriteLine(ex.Message);
                return false;
            }
            finally
            {
                // Runs on success and on error, so the response is always released.
                if (rsp != null)
                {
                    rsp.Close();
                }
            }
        }
    }
}
