/*
 * Stores localized strings per language and loads and saves them as XML. LanguagePackage maps a
 * language name to a LanguageData, whose list pairs integer IDs with text; it can find the lowest
 * free ID, remove an ID from every language and check the IDs. LanguageXmlData keeps one static
 * instance whose Package is filled by a coroutine that reads a file under the application's data
 * folder, and until that finishes lookups return an empty string. The file name comes from
 * CustomSetting through SetProjectLanguagePackageName, and the first access to Singleton starts
 * the load.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using BelteMex;

namespace LanguagePackage
{
	/// <summary>
	/// This class defines all languages included in this project.
	/// </summary>
	public class LanguagePackage
	{
		/// <summary>
		/// Keyed by language name; the static QuickGet looks languages up by CustomSetting's enum
		/// names.
		/// </summary>
		private Dictionary<string, LanguageData> data = new Dictionary<string, LanguageData>();

		public void AddNewLanguage(string language, LanguageData landata)
		{
			// An existing language keeps its data, so a duplicate name is ignored rather than
			// replaced.
			LanguageData data = this [language];
			if (data == null)
			{
				this.data.Add (language, landata);
			}
		}

		public LanguageData this[string name]
		{
			get
			{
				LanguageData data = null;
				// A missing name gives null instead of throwing.
				this.data.TryGetValue (name, out data);
				return data;
			}
		}

		public int Count
		{
			get{ return data.Count;}
		}

		public ICollection<string> NameList
		{
			get{ return data.Keys;}
		}

		/// <summary>
		/// Steps through the IDs in list order, across all languages, and bumps the candidate
		/// when it equals the current ID, passing again until a pass bumps nothing. The result is
		/// the lowest unused ID, e.g. 0,1,2 gives 3 and 0,2,1 gives 3.
		/// </summary>
		public int GenNewID()
		{
			int id = 0;
			// last starts at -1 so the first pass always runs; id only moves upward, so the loop
			// ends once a full pass leaves it unchanged.
			for (int last = -1; last != id; )
			{
				last = id;
				foreach (KeyValuePair<string, LanguageData> pair in data) 
				{
					
					LanguageData languageData = pair.Value;
					for (int i = 0; i < languageData.List.Count; i++)
					{
						if (languageData.List[i].ID == id)
						{
							id++;
						}
					}
				}
			}
			return id;
		}

		public void DeleteID(int id)
		{
			foreach (KeyValuePair<string, LanguageData> pair in data) 
			{
				LanguageData languageData = pair.Value;
				// Only the first entry with the ID is removed from each language, and later
				// duplicates stay.
				int i = 0;
				for (; i < languageData.List.Count; i++)
				{
					if (languageData.List[i].ID == id)
					{
						break;
					}
				}
				
				if (i < languageData.List.Count)
					languageData.List.RemoveAt(i);
			}
		}

		/// <summary>
		/// Returns false with a message at the first problem found; on success errorMessage is
		/// empty.
		/// </summary>
		public bool CheckData(out string errorMessage)
		{
			//Check whether there is any same id in single language.
			Dictionary<int , int> idCountDic = new Dictionary<int, int>();
			// idList is cleared for each language, so an ID may occur in several languages but
			// only once within one.
			HashSet<int> idList = new HashSet<int>();
			foreach (KeyValuePair<string, LanguageData> pair in data) 
			{
				LanguageData languageData = pair.Value;
				for (int i = 0; i < languageData.List.Count; i++)
				{
					if(idList.Contains(languageData.List[i].ID))
					{
						errorMessage = "Same id " + languageData.List[i].ID + " in language: "+languageData.Language;
						return false;
					}
					idList.Add(languageData.List[i].ID);
					
				}
				idList.Clear();
			}
			
			//Check language data in each language.
			foreach (KeyValuePair<string, LanguageData> pair in data) 
			{
				LanguageData languageData = pair.Value;
				for (int i = 0; i < languageData.List.Count; i++)
				{
					// Counts how many languages use each ID, e.g. ID 5 in two of three languages
					// counts 2.
					if(idCountDic.ContainsKey(languageData.List[i].ID))
					{
						idCountDic[languageData.List[i].ID]++;
					}
					else
					{
						idCountDic.Add(languageData.List[i].ID, 1);
					}
				}
			}
			
			// Every count must equal the first one seen, e.g. counts 3, 3, 2 fail, so every ID
			// must appear in the same number of languages.
			int baseCount = -1;
			foreach (KeyValuePair<int , int> pair in idCountDic)
			{
				if (baseCount == -1)
				{
					baseCount = pair.Value;
				}
				else if(pair.Value != baseCount)
				{
					errorMessage = "Different number count in differnet language.";
					return false;
				}
			}

			errorMessage = string.Empty;
			return true;
		}
	}

	public class LanguageData
	{
		public LanguageData(string language)
		{
			Language = language;
			List = new List<LanguageTextData> ();
		}

		public string Language{ get; private set; }
		public List<LanguageTextData> List{ get; private set;}

		/// <summary>
		/// Overwrites the first entry with the ID, or appends a new entry at the end.
		/// </summary>
		public void Update(int id, string value)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (List[i].ID == id)
				{
					List[i].Value = value;
					return ;
				}
			}
			//no found add a new one.
			List.Add (new LanguageTextData (value, id));
		}

		public string Get(int id)
		{
			for (int i = 0; i < List.Count; i++)
			{
				if (List[i].ID == id)
				{
					return List[i].Value;
				}
			}
			return string.Empty;
		}
	}

	public class LanguageTextData
	{
		public LanguageTextData(string value, int id)
		{
			Value = value;
			ID = id;
		}
		public string Value{ get;  set;}
		public int ID{ get; set;}
	}

	public class LanguageXmlData
	{
		public LanguageXmlData()
		{
		}
		
		private static LanguageXmlData languageXmlData = null;
		/// <summary>
		/// Returns empty at the first missing link of settings, singleton, package, language and
		/// ID. The language key is the enum name, e.g. English gives "English", so the file's
		/// Language attributes must match those names.
		/// </summary>
		public static string QuickGet(int id)
		{
			CustomSetting setting = CustomSetting.Settings;
			if(setting == null)
				return string.Empty;
			
			LanguageXmlData xmlData = LanguageXmlData.Singleton;
			if(xmlData == null)
				return string.Empty;
			
			LanguagePackage pack = xmlData.Package;
			if(pack == null)
				return string.Empty;
			
			LanguageData lanData = pack[setting.Language.ToString()];
			if (lanData == null)
				return string.Empty;
			
			List<LanguageTextData> list = lanData.List;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].ID == id)
				{
					return list[i].Value;
				}
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Reads from the static Singleton's Package, not from this instance's, with the language
		/// given by name.
		/// </summary>
		public string QuickGet(string language, int id)
		{
			LanguageXmlData xmlData = LanguageXmlData.Singleton;
			if (xmlData == null || xmlData.Package == null)
				return string.Empty;
			
			LanguageData lanData = xmlData.Package[language];
			if (lanData == null)
				return string.Empty;
			
			List<LanguageTextData> list = lanData.List;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].ID == id)
				{
					return list[i].Value;
				}
			}
			return string.Empty;
		}
		
		public static LanguageXmlData Singleton
		{
			get
			{
				// With a non-empty package name, the first access creates the instance and starts
				// its load, and the instance is returned before Package is set; without a name it
				// stays null and each access tries again.
				if(languageXmlData == null)
				{
					//default load
					LoadProjectLanguagePackageName (CustomSetting.Settings);
				}
				return languageXmlData;
			}
		}
		
		public LanguagePackage Package{ get; private set; }
		
		public static void SetProjectLanguagePackageName(string name)
		{
			ProjectLanguagePackageName = name;
		}
		
		private static void LoadProjectLanguagePackageName(CustomSetting setting)
		{
			if(ProjectLanguagePackageName != null && ProjectLanguagePackageName != String.Empty)
			{
				languageXmlData = new LanguageXmlData();
				// The coroutine runs on the CustomSetting component, so Package stays null until
				// the file has been read.
				setting.StartCoroutine(languageXmlData.LoadXmlDocument(ProjectLanguagePackageName));
			}
		}
		
		public static string ProjectLanguagePackageName{ get; private set; }
		
		public IEnumerator LoadXmlDocument(string filename)
		{
			string filePath = Application.isWebPlayer ? "" : "file:///";
			string uri = filePath + Application.dataPath + "/ApplicationData/XmlData/" + filename;
			WWW request = new WWW(uri);
			yield return request;
			
			// A response with no bytes leaves Package null, so lookups keep returning empty.
			if(request.size>0)
			{
				XmlDocument doc = new XmlDocument();
				// With no resolver, external entities and DTDs referenced by the file are not
				// fetched.
				doc.XmlResolver = null;
				doc.LoadXml(request.text);
				
				this.Package = LoadLanguagePackage(doc.DocumentElement);
			}
		}
		
		private LanguagePackage LoadLanguagePackage(XmlElement node)
		{
			LanguagePackage pack = new LanguagePackage();
			
			// Only element children are walked; comments and other nodes between them are skipped.
			foreach(XmlElement child in node.SelectNodes("*"))
			{
				LanguageData data = LoadLanguageData(child);
				pack.AddNewLanguage(data.Language, data);
			}
			
			return pack;
		}
		
		private LanguageData LoadLanguageData(XmlElement node)
		{
			// Each language element needs a Language attribute and each child needs ID and Value;
			// a missing attribute or a non-numeric ID throws.
			LanguageData data = new LanguageData (node.Attributes["Language"].Value);
			foreach(XmlElement child in node.SelectNodes("*"))
			{
				data.List.Add(LoadLanguageTextData(child));
			}
			return data;
		}
		
		private LanguageTextData LoadLanguageTextData(XmlElement node)
		{
			return new LanguageTextData(node.Attributes["Value"].Value, int.Parse(node.Attributes["ID"].Value));
		}
		
		public void SaveXmlDocument(string filename)
		{
			// Writes to the same folder LoadXmlDocument reads from, creating it first; an existing
			// file is overwritten.
			string filePath = Application.dataPath+"/ApplicationData/XmlData/" + filename;
			string directory = System.IO.Path.GetDirectoryName (filePath);
			if (!Directory.Exists (directory))
			{
				Directory.CreateDirectory(directory);
			}
			XmlDocument doc = new XmlDocument();

			XmlNode node = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");

			doc.AppendChild(node);
			doc.AppendChild(SaveLanguagePackage(doc, this.Package));
			
			StringWriter sw = new StringWriter ();
			StreamWriter writer = new StreamWriter(filePath);
			// The document is serialized to a string first, and that text is then written to the
			// file.
			doc.Save (sw);
			string content = sw.ToString ();
			writer.Write (content);
			writer.Close ();
			sw.Close ();
			Debug.Log ("Saved successfully.");
		}
		
		private XmlElement SaveLanguagePackage(XmlDocument doc, LanguagePackage pack)
		{
			// The layout is a LanguagePackage root, LanguageData elements with a Language
			// attribute, and Text elements with ID and Value attributes. The loader reads child
			// elements by position, not by name, so this layout loads back the same way.
			XmlElement node = doc.CreateElement("LanguagePackage");
			
			foreach(string lan in pack.NameList)
			{
				node.AppendChild(SaveLanguageData(doc, pack[lan]));
			}
			
			return node;
		}
		
		private XmlElement SaveLanguageData(XmlDocument doc, LanguageData lan)
		{
			XmlElement node = doc.CreateElement("LanguageData");
			
			XmlAttribute att = doc.CreateAttribute("Language");
			att.Value = lan.Language;
			node.Attributes.Append(att);
			
			for (int i = 0; i < lan.List.Count; i++)
			{
				node.AppendChild(SaveLanguageTextData(doc, lan.List[i]));
			}
			
			return node;
		}
		
		private XmlElement SaveLanguageTextData(XmlDocument doc, LanguageTextData text)
		{
			XmlElement node = doc.CreateElement("Text");
			XmlAttribute att = doc.CreateAttribute("ID");
			att.Value = text.ID.ToString();
			node.Attributes.Append(att);
			
			att = doc.CreateAttribute("Value");
			att.Value = text.Value;
			node.Attributes.Append(att);
			
			return node;
		}



	}
}
