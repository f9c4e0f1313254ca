/*
 * Keeps persistent data in one XML file: a save node with the global score and a highscore node
 * with up to ten entries. LoadSaveData has to run first; it reads the file, locates both nodes and
 * fills the in-memory high-score list that the other members use. Changes live in the loaded
 * XmlDocument and reach disk only when AddToGlobalScore or RegisterHighScore saves the whole
 * document.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.IO;

namespace core
{
	public static class SaveManager
	{
		const int c_maxNumHighScores = 10;
		/// <summary>
		/// Width every stored name is cut or padded to, and the digit count every stored score is
		/// zero-padded to.
		/// </summary>
		public const int c_NameLength = 10;
		public const int c_ScoreLength = 8;
		
		// Path to the save file
		static readonly string c_saveFilePath = 
				Path.Combine(Directory.GetCurrentDirectory(), "Assets/Rooms/save.txt.xml");
		
		static XmlDocument s_saveFileXml = null;
		static XmlNode s_saveDataNode = null;
		static XmlNode s_highScoreDataNode = null;
			
#region GlobalScore
		/// <summary>
		/// Cache filled from the globalScore attribute on first read, so it relies on LoadSaveData
		/// having set the save node.
		/// </summary>
		static double? s_globalScore = null;
		public static double GlobalScore
		{
		    get
		    {
		        if (!s_globalScore.HasValue &&
		                s_saveDataNode != null)
		        {
		            s_globalScore = Double.Parse(s_saveDataNode.Attributes["globalScore"].Value);
		        }
		        return s_globalScore.Value;
		    }
		    private set
		    {
		        s_globalScore = value;
		        if (s_saveDataNode != null)
		        {
		            s_saveDataNode.Attributes["globalScore"].Value = value.ToString();
		        }
		    }
		}
		
		/// <summary>
		/// Zero is accepted and still triggers a save; 100 plus 25.5 stores 125.5 in the attribute
		/// before the file is written.
		/// </summary>
		public static bool AddToGlobalScore(double positiveAmount)
		{
		    if (positiveAmount >= 0)
		    {
		        GlobalScore += positiveAmount;
		        return SaveSaveData();
		    }
		    else
		    {
		        Debug.LogError("AddToGlobalScore: positiveAmount was negative value " + positiveAmount);
		        return false;
		    }
		}
#endregion GlobalScore
		
#region HighScores
		public class HighScore
		{
			string name;
			double score;
			public HighScore(string name, double score)
			{
				this.name = name;
				this.score = score;
			}
			public string Name
			{
				get
				{
					// The cut is written back to the field, so after the first read the stored
					// name is at most ten characters; a two-letter name comes back followed by
					// eight spaces.
					if (name.Length > SaveManager.c_NameLength)
					{
						name = name.Remove(SaveManager.c_NameLength);
					}
					return name.PadRight(SaveManager.c_NameLength, ' ');
				}
				private set
				{
					name = value;
				}
			}
			public string Score
			{
				get
				{
					// The fraction is dropped before padding, so 1234.7 becomes 00001234.
					return ((int)this.score).ToString().PadLeft(SaveManager.c_ScoreLength, '0');
				}
			}
			public double ScoreValue
			{
				get
				{
					return this.score;
				}
			}
		}
		
		static List<HighScore> highScores = new List<HighScore>();
		
	    public static ReadOnlyCollection<HighScore> HighScores
	    {
	        get
	        {
				return highScores.AsReadOnly();
			}
	    }
		
		public static void LoadHighScores()
		{
			foreach (XmlNode scoreNode in s_highScoreDataNode.ChildNodes)
			{
				highScores.Add(new HighScore(scoreNode.Attributes["name"].Value,
					Double.Parse(scoreNode.Attributes["value"].Value)));
			}
		}
		
		/// <summary>
		/// Scans for the first entry with a strictly lower score, so ties go after existing equal
		/// scores: with 500, 300, 300 a new 300 lands at index 3. A score that falls to position
		/// ten is removed by the trim, yet the file is still rewritten and true returned.
		/// </summary>
		public static bool RegisterHighScore(string name, double score)
		{
			HighScore highScoreToInsert = new HighScore(name, score);
			int indexOfInsert = 0;
			for(; indexOfInsert < highScores.Count; ++indexOfInsert)
			{
				if(score > highScores[indexOfInsert].ScoreValue)
				{
					break;
				}
			}
		    highScores.Insert(indexOfInsert, highScoreToInsert);
		    
		    if (highScores.Count > c_maxNumHighScores)
		    {
		        highScores.RemoveRange(c_maxNumHighScores, highScores.Count - c_maxNumHighScores);
		    }
		    
			// RemoveAll clears the node's children and attributes, and the node is rebuilt from
			// the list, so the file mirrors it with the padded Name and Score strings rather than
			// the raw doubles.
			s_highScoreDataNode.RemoveAll();
			foreach (HighScore hs in highScores)
			{
				XmlNode newHSNode = s_saveFileXml.CreateNode(XmlNodeType.Element, "score", "");
				XmlAttribute attribName = s_saveFileXml.CreateAttribute("name");
				attribName.Value = hs.Name;
				XmlAttribute attribScore = s_saveFileXml.CreateAttribute("value");
				attribScore.Value = hs.Score;
				newHSNode.Attributes.Prepend(attribScore);
				newHSNode.Attributes.Prepend(attribName);
				s_highScoreDataNode.AppendChild(newHSNode);
			}
			s_saveFileXml.Save(c_saveFilePath);
		    
			return true;
		}

#endregion HighScores
		
		/// <summary>
		/// A table that still has room takes any score; a full one compares against its last row.
		/// </summary>
		public static bool IsScoreAHighScore(double score)
		{
			if (highScores.Count < c_maxNumHighScores)
			{
				return true;
			}
			// Reads the last XML child rather than the list; after RegisterHighScore both hold the
			// same order. Equal scores do not qualify.
			string lastHighScoreValueText = s_highScoreDataNode.LastChild.Attributes["value"].Value;
			double lastHighScoreValue = double.Parse(lastHighScoreValueText);
			return score > lastHighScoreValue;
		}
		
		public static bool LoadSaveData()
		{
			// Loads once per run. The document is cached only once the whole file has been read,
			// so a failed load is tried again and later calls reuse it.
			if (s_saveFileXml == null)
			{
				XmlDocument saveFileXml = new XmlDocument();
	            saveFileXml.Load(c_saveFilePath);
				
				s_saveDataNode =
					saveFileXml.SelectSingleNode("//root/save");
				
				s_highScoreDataNode =
					saveFileXml.SelectSingleNode("//root/highscore");
				
				LoadHighScores();
				s_saveFileXml = saveFileXml;
			}
			return true;
		}
		
		private static bool SaveSaveData()
		{
		    Debug.Log(String.Format("Saving: score = {0}", GlobalScore));
		    
			s_saveFileXml.Save(c_saveFilePath);
			return true;
		}
	}
}
