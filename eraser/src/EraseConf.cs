/*
 * Stores six-field folder records in FolderList.conf in the current directory, one '|'-separated
 * record per line. loadSettings parses the file into string arrays and writeSettings rewrites it
 * from such arrays; failures go to MessageError instead of being thrown.
 */
using System;
using System.Collections.Generic;


namespace eraser
{
	/// <summary>
	/// Description of EraseConf.
	/// </summary>
	public class EraseConf
	{
		string path;
		public string MessageError;
		List<string[]> MyListConf;
		
		public EraseConf()
		{
			path = System.Environment.CurrentDirectory + "\\FolderList.conf";
		}
		
		
		
		
		public List<string[]> loadSettings()
		{

			string[] fields,lines;
			
			try
			{
				MyListConf = new List<string[]>();
				
				if (System.IO.File.Exists(path) != true)
				{
					// A missing file is created with one '#' line that has no '|', so later loads
					// skip it; this call returns an empty list.
					System.IO.File.WriteAllText(path,"#in this file the folder list. Please, use EraserGui tu edit this file!");
				}
				else
				{
					MyListConf.Clear();
					
					lines = System.IO.File.ReadAllLines(path);
					
					for( int i = 0; i < lines.Length; i++)
					{
						fields = lines[i].Split('|');
						
						// Shorter lines are dropped, and any fields past the sixth are ignored.
						if(fields.Length >= 6)
						{
							MyListConf.Add(new string[6] {fields[0],fields[1],fields[2],fields[3],fields[4],fields[5]});
							
						}
					}
					
					
				}
				return MyListConf;
			}
			catch (Exception e)
			{
				MessageError = e.Message;
				// Callers also see the failure as a row whose first field is "error".
				MyListConf.Add(new string[6] {"error",e.Message,"","","",""});
				return MyListConf;
			}
		}
		
		
		
		public bool  writeSettings(List<string[]> MyList)
		{
			string source = System.Environment.CurrentDirectory + "\\FolderList.conf";
			try
			{
				
				System.IO.File.WriteAllText(source,"");
				
				foreach (string[] s in MyList)
					{
						// Each array needs at least six entries; a shorter one throws, which
						// leaves the file partly written and returns false.
						System.IO.File.AppendAllText(source,s[0]+ "|" + s[1]+ "|" + s[2]+ "|" + s[3]+ "|" + s[4]+ "|" + s[5] + "\r\n");
					}
				return true;
			}
			catch (Exception e) 
			{
				MessageError = e.Message;
				return false;
			}
		}
		

	}
}
