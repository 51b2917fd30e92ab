// Stand-in for the message library of the measurement application: reads the message catalog, an
// embedded resource named NlsCatalog.xml of a loaded assembly (StaDaemon.exe ships it), as
//   <catalog><message key="TypeName" id="1001">Text with {0} arguments</message></catalog>
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Agilent.B1500.Nls
{
    public class NlsMessage
    {
        const string CatalogResource = "NlsCatalog.xml";
        static readonly Hashtable catalog = new Hashtable();
        static readonly Hashtable readAssemblies = new Hashtable();

        readonly string key;
        readonly object[] args;

        public NlsMessage(string key, params object[] args)
        {
            this.key = key;
            this.args = args == null ? new object[0] : args;
        }

        public string Key
        {
            get { return key; }
        }

        /// <summary>
        /// Throws InvalidNlsMessageKeyException when the catalog has no entry for the key.
        /// </summary>
        public int Id
        {
            get { return int.Parse(Find(key).GetAttribute("id")); }
        }

        /// <summary>
        /// The catalogued text formatted with the arguments; without an entry, the key followed by
        /// the arguments.
        /// </summary>
        public string Value
        {
            get
            {
                XmlElement entry = Lookup(key);
                if (entry != null)
                    return string.Format(entry.InnerText, args);
                string result = key;
                foreach (object arg in args)
                    result += " " + arg;
                return result;
            }
        }

        static XmlElement Find(string key)
        {
            XmlElement entry = Lookup(key);
            if (entry == null)
                throw new InvalidNlsMessageKeyException(key);
            return entry;
        }

        static XmlElement Lookup(string key)
        {
            lock (catalog)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    if (!readAssemblies.Contains(assembly.FullName))
                    {
                        readAssemblies[assembly.FullName] = true;
                        Read(assembly);
                    }
                return (XmlElement) catalog[key];
            }
        }

        static void Read(Assembly assembly)
        {
            if (assembly is System.Reflection.Emit.AssemblyBuilder)
                return;
            foreach (string name in assembly.GetManifestResourceNames())
                if (name.EndsWith(CatalogResource))
                    using (Stream stream = assembly.GetManifestResourceStream(name))
                    {
                        XmlDocument document = new XmlDocument();
                        document.Load(stream);
                        foreach (XmlElement entry in document.DocumentElement.SelectNodes("message"))
                            catalog[entry.GetAttribute("key")] = entry;
                    }
        }
    }
}
