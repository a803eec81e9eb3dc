using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace ELVIVIA
{
	public class MyXMLReader
	{
		private ValidationEventHandler eventHandler = new ValidationEventHandler(ValidationCallback);
        /// <summary>
        /// print a message to the console if a schema validation error is encountered
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private static void ValidationCallback(object sender, ValidationEventArgs args) 
		{
			Console.WriteLine("Validation error loading");
			Console.WriteLine(args.Message);
		}
        /// <summary>
        /// Create an XML Doc for a given XML File (and return it) 
        /// </summary>
        /// <param name="filename">File to load</param>
        /// <returns>XML Document</returns>
		public XmlDocument GetXMLDoc(string filename)
		{
			XmlTextReader xt = null;
			try
			{
				xt = new XmlTextReader(filename);
				xt.XmlResolver = null;

				XmlDocument doc = new XmlDocument();
                doc.Load(xt);
				Console.WriteLine("Loaded XML File: {0}", filename);
				return doc;
			}
			catch
			{
				Console.WriteLine("Failed to load XML File: {0}", filename);
				return null;
			}
			finally
			{
				if (xt != null) xt.Close();
			}
		}
	}
}
