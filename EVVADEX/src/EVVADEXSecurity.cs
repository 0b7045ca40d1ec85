using System;
using System.Xml;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Diagnostics;
using Microsoft.SoftwareFactories.Blueprints;

namespace EVVADEX
{
    /// 
    /// Ok and now our super duper, wild security class.  brought to you by 
    /// your friendly EVVADEX developer :)
    /// 
    ///     don't get us wrong, we don't really know much about security, but
    ///     we know that we need get fast feedback on the security.
    /// 
    public class EVVADEXSecurity
    {
        // this is the fun definition of the CA (Certificate Authority
        private const string GlidePathCAName = "CN=GlidePathX509";

        internal static bool Sign(string manifestPathname, Guid entityGuid, IGCATLog config)
        {
            return Sign(manifestPathname, entityGuid, config, false);
        }

        internal static bool Sign(string manifestPathname, Guid entityGuid, IGCATLog config,
                                    bool wantExceptions)
        {
            // early breakout - the user does not want us to use signing and/or encryption
            bool fRet =
                enableSigning == true ? _sign(manifestPathname, entityGuid, config, wantExceptions) : true;
            return fRet;
        }

        private static bool _sign(string manifestPathname, Guid entityGuid, IGCATLog config,
                                    bool wantExceptions)
        {
            bool fRet = false;
            
            try
            {
                X509Certificate2 x509 = getCertificate(entityGuid, StoreLocation.CurrentUser);
                XmlDocument doc = getManifest(manifestPathname);
                checkRemoveSignature(doc);
                digestIt(doc, Path.GetFullPath(Path.GetDirectoryName(manifestPathname)), config);
                signIt(doc, x509);
                doc.Save(manifestPathname);
                config.Log("Signed Manifest.xml file written ");
                fRet = true;
            }
            catch(Exception e)
            {
                fRet = false;
                if (null != config)
                    config.LogException(e);
                if (wantExceptions)
                    throw e;
            }
            
            return fRet;

        }

        internal static bool Validate(string manifestPathname, Guid entityGuid, IGCATLog config)
        {
            return Validate(manifestPathname, entityGuid, config, false);
        }

        internal static bool Validate(string manifestPathname, Guid entityGuid, IGCATLog config, 
                                        bool wantExceptions)
        {
            // early breakout - the user does not want us to use signing and/or encryption
            bool fRet =
                enableSigning == true ? _validate(manifestPathname, entityGuid, config, wantExceptions) : true;

            return fRet;
        }

        internal static bool _validate(string manifestPathname, Guid entityGuid, IGCATLog config,
                                        bool wantExceptions)
        {
            bool fRet = false;

            try
            {
                XmlDocument doc = getManifest(manifestPathname);
                verifyIt(doc);
                validateChain(doc, entityGuid);
                regurgitateIt(doc, Path.GetDirectoryName(manifestPathname));
                fRet = true;
            }
            catch(Exception e)
            {   
                if (null != config)
                    config.LogException(e);
                // we may want to pass the exception on up the chain
                if (wantExceptions)
                    throw e;

                fRet = false;
            }

            return fRet;
        }

        private static void validateChain(XmlDocument doc, Guid entityGuid)
        {
            try
            {
                // first find the certificate in our doc...
                XmlNodeList certs = doc.GetElementsByTagName("X509Certificate");

                // we better find one...
                string base64Cert = certs[0].InnerText;

                // convert our base64 encoded string to a usable byte array for the constructor
                X509Certificate2 cert = new X509Certificate2(System.Convert.FromBase64String(base64Cert));

                // we only want to process valid chains from our CA (The GlidePath X.509 CA),
                // for a certificate issued to this entity
                string certIssuer = cert.Issuer;

                if (!certIssuer.Equals(GlidePathCAName) || !cert.Subject.Equals(guid2Subject(entityGuid), StringComparison.OrdinalIgnoreCase))
                    throw new Exception();

                X509Chain chain = new X509Chain();
                // we don't need to check the revocation list, since we have one level of 
                // trust we know that we can trust the CA that issued the document
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                if (!chain.Build(cert) || !checkChain(chain))
                    throw new Exception();
            }
            catch
            {
                throw new Exception("Certificate chain cannot be validated");
            }
        }


        private static bool checkChain(X509Chain chain)
        {
            bool fRet = true;
            foreach(X509ChainStatus ch in chain.ChainStatus)
            {
                if (ch.Status != X509ChainStatusFlags.NoError)
                {
                    fRet = false;
                    break;
                }
            }
            return fRet;
        }

        private static X509Certificate2 getCertificate(Guid entityGuid, StoreLocation loc)
        {
            return getCertificate(guid2Subject(entityGuid), loc);
        }
        private static X509Certificate2 getCertificate(string subject, StoreLocation loc)
        {
            X509Certificate2 x509 = null;
            X509Store store = null;
            try
            {
                store = new X509Store(loc);
                store.Open(OpenFlags.ReadOnly);
                foreach(X509Certificate2 cert in store.Certificates)
                {
                    if (cert.Subject.Equals(subject, StringComparison.OrdinalIgnoreCase))
                    {
                        x509 = cert;
                        break;
                    }
                }
            }
            finally
            {
                if (null != store)
                    store.Close();
            }
            if (null == x509)
                throw new Exception("Signing certificate not found");
            return x509;
        }

        private static XmlDocument getManifest(string manifestPathname)
        {
            XmlDocument doc = null;
            try
            {
                // create a new XmlDocument object.
                doc = new XmlDocument();
                doc.PreserveWhitespace = true;
                doc.Load(manifestPathname);
            }
            catch
            {
                throw new Exception("Error loading Manifest");
            }
            return doc;
        }


        private static void checkRemoveSignature(XmlDocument doc)
        {
            // remove the existing signature
            XmlNodeList sigs = doc.GetElementsByTagName("Signature");
            // the list is live: it shrinks as each signature is removed
            while (sigs.Count > 0)
                sigs[0].ParentNode.RemoveChild(sigs[0]);
        }

        private static void digestIt(XmlDocument doc, string rootedPath, IGCATLog config)
        {
            string filepath = "";
            try
            {
                XmlNodeList nodes = doc.GetElementsByTagName("file");
                Debug.Assert(nodes.Count > 0);
                foreach (XmlElement e in nodes)
                {
                    // get the filename string
                    string filename = e.Attributes["name"].Value;
                    FileDigestLogMessage(filename, config);
                    // this calculates the digest for us
                    string digest = getDigest(filepath = Path.Combine(rootedPath, filename));
                    // this will be the attribute of the file that we care about...
                    XmlAttribute digestAttr = e.Attributes["digest"];
                    if (null == digestAttr)
                    {
                        digestAttr = doc.CreateAttribute("digest");
                        e.Attributes.Append(digestAttr);

                    }
                    digestAttr.Value = digest;
                }
            }
            catch
            {
                throw new Exception("Failed to digest it on file " + filepath);
            }
        }

        private static void regurgitateIt(XmlDocument doc, string rootedPath)
        {
            string filepath = "" ;
            try
            {
                XmlNodeList nodes = doc.GetElementsByTagName("file");
                Debug.Assert(nodes.Count > 0);
                foreach ( XmlElement e in nodes )
                {
                    string filename = e.Attributes["name"].Value;
                    // this calculates the digest for us
                    string digest = getDigest(filepath = Path.Combine(rootedPath, filename));
                    if (! digest.Equals(e.Attributes["digest"].Value))
                    {
                        throw new Exception();
                    }
                }
            }
            catch 
            {
                throw new Exception("Digest check failure on file " + filepath);
            }
        }

        private static void FileDigestLogMessage(string filename, IGCATLog config)
        {
            config.Log("Calculating digest for " + filename);
        }

        private static string getDigest(string p)
        {
            string retVal = null;
            FileStream fs = null;
            try
            {
                fs = File.OpenRead(p);
                SHA1CryptoServiceProvider sha1Hasher = new SHA1CryptoServiceProvider();

                byte[] bytes = sha1Hasher.ComputeHash(fs);
                fs.Close();
                fs.Dispose();
                fs = null;
                retVal = System.Convert.ToBase64String(bytes);
            }
            catch
            {
                // clean up the file object.
                if (null != fs)
                {
                    fs.Close();
                    fs.Dispose();
                }
                throw new Exception("Digest failed on file " + p);
            }

            return retVal;
        }


        private static void signIt(XmlDocument doc, X509Certificate2 x509)
        {
            SignedXml signedXml = new SignedXml(doc);

            // the uri is the element we want to sign.  by setting the attribute 
            // of the URI to "", we sign the whole document
            Reference reference = new Reference();
            reference.Uri = "";

            XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
            reference.AddTransform(env);

            signedXml.AddReference(reference);

            // our private key
            signedXml.SigningKey = x509.PrivateKey;

            KeyInfo keyinfo = new KeyInfo();
            keyinfo.AddClause(new KeyInfoX509Data(x509));
            signedXml.KeyInfo = keyinfo;

            // sign it
            signedXml.ComputeSignature();

            // Append the element to the XML document.
            XmlElement elm = signedXml.GetXml();
            doc.DocumentElement.AppendChild(doc.ImportNode(elm, true));
        }

        private static void verifyIt(XmlDocument doc)
        {
            try
            {
                SignedXml signedXml = new SignedXml(doc);
                XmlNodeList nodeList = doc.GetElementsByTagName("Signature");

                if (nodeList.Count <= 0)
                {
                    throw new CryptographicException("Verification failed: No Signature was found in the document.");
                }
                if (nodeList.Count >= 2)
                {
                    throw new CryptographicException("Verification failed: More that one signature was found for the document.");
                }

                signedXml.LoadXml((XmlElement)nodeList[0]);

                if (!signedXml.CheckSignature())
                    throw new CryptographicException("Validation of signature failed");

            }
            catch (CryptographicException e)
            {
                throw e;
            }
            catch
            {
                throw new Exception("Validation of signature failed");
            }
        }

        internal static string guid2Subject(Guid guid)
        {
            return "CN=" + guid.ToString("D");
        }

        public static bool enableSigning = false;

    }
}
