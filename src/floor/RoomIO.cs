/*
 * Saves editor rooms as text files in Assets/Rooms under the working directory and reads them back
 * as lists of RoomMemberInfo. Each object becomes one line "position_scale_rotation_type", its
 * numbers comma separated in invariant culture, and a line starting with "!" gives width, entrance
 * and exit heights for the lines after it. File names start with one character per valid
 * difficulty and an underscore, which GetRoomFilePathsForDifficulty matches when loading by
 * difficulty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using block;
using UnityEngine;

namespace floor
{
	public static class RoomIO
	{
		/// <summary>
		/// Separates the fields of a line and the difficulty prefix of a file name; the inner
		/// delimiter separates the numbers within a field.
		/// </summary>
		private const char c_Delimiter = '_';
		private const char c_InnerDelimiter = ',';
		public const string c_FileNameForDefaultRoom = "_default.txt";
		public const string c_FileNameForEndRoom = "_end.txt";
		public const string c_FileNameForGenerator = "_endGenerator.txt";
		public const string c_FileNameForTutorial = "_tutorial.txt";

		/// <summary>
		/// Resolved from the process working directory.
		/// </summary>
		private static readonly string c_OutputDirPath 
			= Path.Combine(Directory.GetCurrentDirectory(), "Assets/Rooms");

		public static void OutputRoomToFile(
			List<GameObject> roomObjects,
			string roomFileName,
			Difficulty[] validDifficulties,
			string header = null)
		{
			// A name with no extension gets .txt, so the "*.txt" search can find the file.
			if (Path.GetExtension(roomFileName).Equals(string.Empty))
			{
				roomFileName += ".txt";
			}

			List<string> outLines = ConvertRoomToText(roomObjects);

			if (header != null)
			{
				// The header goes first so it applies to every member line when read.
				outLines.Insert(0, header);
			}

			SaveRoomTextToFile(outLines, roomFileName, validDifficulties);
		}


		/// <summary>
		/// Returns one list per matching file; throws FileNotFoundException when no file matches
		/// the difficulty.
		/// </summary>
		public static List<List<RoomMemberInfo>> GetRoomInfosForDifficulty(Difficulty difficulty)
		{
			var roomPaths = GetRoomFilePathsForDifficulty(difficulty);
			var roomInfos = new List<List<RoomMemberInfo>>();
			foreach (string roomPath in roomPaths)
			{
				List<string> lines = GetRoomTextFromPath(roomPath);
				roomInfos.Add(ConvertTextToRoomInfo(lines, roomPath));
			}
			return roomInfos;
		}

		public static List<RoomMemberInfo> GetRoomInfo(string roomFileName)
		{
			string roomPath = Path.Combine(c_OutputDirPath, roomFileName);
			return ConvertTextToRoomInfo(GetRoomTextFromPath(roomPath), roomPath);
		}


		/// <summary>
		/// Lines are read in order: empty and "#" lines are skipped, a "!" header sets width and
		/// heights for later lines, and lines before any header get width 0 and default heights.
		/// </summary>
		public static List<RoomMemberInfo> ConvertTextToRoomInfo(
			List<string> roomFileStrings, string roomFileName)
		{
			List<RoomMemberInfo> roomInfos = new List<RoomMemberInfo>();
			int roomWidth = 0;
			RoomTransitionHeight entranceHeight = default(RoomTransitionHeight);
			RoomTransitionHeight exitHeight = default(RoomTransitionHeight);

			foreach (string roomFileString in roomFileStrings)
			{
				if (roomFileString.Equals(string.Empty) || roomFileString.StartsWith("#"))
				{
					continue;
				}
				
				if (roomFileString.StartsWith("!"))
				{
					var headerString = roomFileString.Remove(0, 1);
					var headerStrings = headerString.Split(c_Delimiter);

					// Heights are written as integers, and Enum.Parse accepts numeric text as well
					// as names.
					roomWidth = int.Parse(headerStrings[0]);
					entranceHeight = (RoomTransitionHeight) Enum.Parse(typeof (RoomTransitionHeight), headerStrings[1]);
					exitHeight = (RoomTransitionHeight) Enum.Parse(typeof (RoomTransitionHeight), headerStrings[2]);
				}
				else
				{
					// A line such as "1.5,2,0_4,3,1_0,0,0,1_Normal" gives position (1.5, 2, 0),
					// scale (4, 3, 1), identity rotation and type Normal; the last field must be a
					// BlockTypes name.
					var splitInfo = roomFileString.Split(c_Delimiter);

					var positionStrings = splitInfo[0].Split(c_InnerDelimiter);
					Vector3 position = new Vector3(
						float.Parse(positionStrings[0], CultureInfo.InvariantCulture),
						float.Parse(positionStrings[1], CultureInfo.InvariantCulture),
						float.Parse(positionStrings[2], CultureInfo.InvariantCulture)
					);

					var scaleStrings = splitInfo[1].Split(c_InnerDelimiter);
					Vector3 scale = new Vector3(
						float.Parse(scaleStrings[0], CultureInfo.InvariantCulture),
						float.Parse(scaleStrings[1], CultureInfo.InvariantCulture),
						float.Parse(scaleStrings[2], CultureInfo.InvariantCulture)
					);

					var rotationStrings = splitInfo[2].Split(c_InnerDelimiter);
					Quaternion rotation = new Quaternion(
						float.Parse(rotationStrings[0], CultureInfo.InvariantCulture),
						float.Parse(rotationStrings[1], CultureInfo.InvariantCulture),
						float.Parse(rotationStrings[2], CultureInfo.InvariantCulture),
						float.Parse(rotationStrings[3], CultureInfo.InvariantCulture)
					);

					BlockTypes type = (BlockTypes)Enum.Parse(typeof(BlockTypes), splitInfo[3]);

					// Only the file name, not its directory, is stored with each member.
					roomInfos.Add(new RoomMemberInfo(
						position,
						scale,
						rotation,
						type,
						roomWidth,
						entranceHeight,
						exitHeight,
						Path.GetFileName(roomFileName)
					));
				}

			}

			return roomInfos;
		}

		private static IEnumerable<string> GetRoomFilePathsForDifficulty(Difficulty difficulty)
		{
			// Every .txt file name here must contain an underscore, since IndexOf returns -1
			// otherwise and Substring throws.
			var filePaths = Directory.GetFiles(c_OutputDirPath, "*.txt");
			// A file matches when the difficulty's character appears in its prefix before the
			// first underscore; an empty prefix matches no difficulty.
			var filePathsWithDifficulty = filePaths.Where(
				name => Path.GetFileName(name)
					.Substring(0, Path.GetFileName(name).IndexOf(c_Delimiter))
					.Contains((char)difficulty));

			if (filePathsWithDifficulty.Count() == 0)
			{
				throw new FileNotFoundException(
					string.Format("No files for difficulty {0} exist", difficulty.ToString()));
			}

			return filePathsWithDifficulty;
		}

		private static List<string> GetRoomTextFromPath(string roomPath)
		{
			return new List<string>(File.ReadAllLines(roomPath));
		}

		private static bool SaveRoomTextToFile(
			List<string> roomText, string roomFileName, Difficulty[] validDifficulties)
		{
			// One character per difficulty, made by casting its value to char.
			string difficultyString = string.Empty;
			foreach (var validDifficulty in validDifficulties)
			{
				difficultyString += (char)validDifficulty;
			}

			string filePath = c_OutputDirPath + "/" 
				+ difficultyString + c_Delimiter + roomFileName;

			while (File.Exists(filePath))
			{
				// An "x" goes before the extension until the path is free, so no existing room is
				// overwritten and the "*.txt" search still finds the new one.
				filePath = filePath.Insert(filePath.Length - Path.GetExtension(filePath).Length, "x");
			}

			File.WriteAllLines(filePath, roomText.ToArray());

			// Always returns true; write failures surface as exceptions from File.WriteAllLines.
			return true;
		}

		private static List<string> ConvertRoomToText(List<GameObject> gameObjects)
		{
			var outStrings = new List<string>();
			foreach (var gameObject in gameObjects)
			{
				Vector3 position = gameObject.transform.position;
				Vector3 scale = gameObject.transform.localScale;
				Quaternion rotation = gameObject.transform.rotation;
				// The tag is written as the type, so only tags that are BlockTypes names can be
				// read back.
				string type = gameObject.tag;

				// Invariant culture writes "." as the decimal separator, matching the invariant
				// parse on reading.
				string positionString = string.Format(
					CultureInfo.InvariantCulture,
					"{1}{0}{2}{0}{3}",
					c_InnerDelimiter,
					position.x,
					position.y,
					position.z);

				string scaleString = string.Format(
					CultureInfo.InvariantCulture,
					"{1}{0}{2}{0}{3}",
					c_InnerDelimiter,
					scale.x,
					scale.y,
					scale.z);

				string rotationString = string.Format(
					CultureInfo.InvariantCulture,
					"{1}{0}{2}{0}{3}{0}{4}",
                    c_InnerDelimiter,
					rotation.x,
					rotation.y,
					rotation.z,
					rotation.w);

				string outString = string.Format(
					"{1}{0}{2}{0}{3}{0}{4}",
					c_Delimiter,
					positionString,
					scaleString,
					rotationString,
					type
				);

				outStrings.Add(outString);
			}

			return outStrings;

		}
	}
}
