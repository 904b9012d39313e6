/*
 * Console tool that deletes files older than a given number of days in one folder or its whole
 * subtree, optionally limited by a name filter and a minimum size. Main reads slash- or
 * dash-prefixed options, converts and checks them, then calls Runner. Runner walks subfolders
 * depth-first, can remove folders left empty, and calls eraseRunner to delete the matching files
 * in each folder. The total count of deleted files is printed at the end.
 */
using System;
using System.IO;

namespace eraser
{
	/// <summary>
	/// Console tool for erase file in a selected path
	/// </summary>
	class Eraser
	{
		
		static void Main(string[] args)
		{
			string mypath="";					
			string myday="";
			string myfilter="*.*";
			string myrecursive="no";	
			string mylogsize="0";	
			string myemptydirsremove="no";	
			
			int myintday=0;
			bool recursive=false;
			int intmylogsize = 0;
			bool boolemptydirsremove = false;
			
			
			try
			{
				 // Fewer than two arguments shows the usage text and exits; /P and /D are the
				 // options the later checks need.
				 if (args.Length < 2)
				 {
					 displayHelpUsage();
					 System.Threading.Thread.Sleep(200);
					 return ;
				 }
				 else 
				 {
				    // Each argument is read as a two-character option plus one separator, and its
				    // value is everything from the fourth character, so "/D:60" yields "60".
				    // Unknown or too short arguments are reported and skipped.
				    foreach(string s in args)
					{
				    	// check for valid paramter
				    	if (s.Length > 2)
					    {	
				    		// evaluate parameter opt
				    		switch (s.ToUpper().Substring(0,2))
				    		{
				    			    case "/P":
				    			    case "-P":
				    			    	mypath = s.Substring(3);
				    			    	break;
				    			    	
				    			    case "/D":
				    			    case "-D":
				    			    	myday = s.Substring(3);
				    			    	break;
				    			    	
				    			    case "/F":
				    			    case "-F":
				    			    	myfilter = s.Substring(3);
				    			    	break;
				    			    	
				    			    case "/R":
				    			    case "-R":
				    			    	myrecursive = s.Substring(3);
				    			    	break;
				    			    	
                                    case "/S":
                                    case "-S":
                                        mylogsize = s.Substring(3);
                                        break;
                                 
                                    case "/E":
                                    case "-E":
                                        myemptydirsremove = s.Substring(3);
                                        break;
                                        
				    			    default :
				    			    	Console.WriteLine("the parameter "+ s+ " is not valid!");
				    			    	break;
				    			    	
				    		}
				    
					    }
				    	else
				    	{	
				    		Console.WriteLine("the parameter "+ s+ " is not valid!");
				    	}
				    }
				    
				    
				    if (!Directory.Exists(mypath))
				    {
				        Console.WriteLine("the folder "+ mypath+ " not exists!");
				        return ;
				    }
				    
				    try 
				    {
				    	// An omitted /D leaves an empty string, which fails conversion; values
				    	// outside the Int16 range also fail and end the run.
				    	myintday = Convert.ToInt16 (myday);
				    }
				    catch (Exception e)
				    {
				    	Console.WriteLine("error converting "+ myday+ " to number");
				    	Console.WriteLine(e.Message);
				    	return ;
				    }
				    
				    
			        // Only "yes", in any letter case, turns recursion on; any other value means
			        // no.
			        if (myrecursive.ToLower() == "yes") recursive = true;
				
			        
			        try 
			        {
			        	// The size defaults to "0", which lets files of any size qualify.
			        	intmylogsize = Convert.ToInt16 (mylogsize);
			        }
			        catch (Exception e)
				    {
				    	Console.WriteLine("error converting "+ mylogsize+ " to number");
				    	Console.WriteLine(e.Message);
				    	return ;
				    }
			        
					if (myemptydirsremove.ToLower() == "yes") boolemptydirsremove = true;
			        
				    Console.WriteLine("\r\nSTART ERASE WITH THIS PARAMETER:");	    
				    Console.WriteLine(" folder path:" + mypath);
				    Console.WriteLine(" day:" + myintday.ToString());
				    Console.WriteLine(" filter:" + myfilter);
				    Console.WriteLine(" recursive:" + recursive.ToString());
				    Console.WriteLine(" file size:" + intmylogsize.ToString());
				    Console.WriteLine("----------------------------------------------");
				    
				    int myrecord = Runner(recursive, mypath, myintday, myfilter, intmylogsize, boolemptydirsremove);
				    
				    Console.WriteLine("file deleted " + myrecord.ToString());
				    System.Threading.Thread.Sleep(1000);
				    
				 }
				
			}
			catch (Exception e)
			{
				// Errors escaping Runner, such as a failure while listing or deleting a folder,
				// are printed and rethrown.
				Console.WriteLine(e.Message);
				throw;
			}
		}
	
    static void displayHelpUsage()
    {
    	
    	try
    	{
    		Console.Write(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + " - ");
    		Console.WriteLine(string.Format("{0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()));
    		
    		Console.WriteLine(" Usage:");
    		Console.WriteLine(" ERASER.EXE /P:<folder path to delete> /D:<Day from last modify> [/F:<filter extension>] [/R:<yes|no> Recursive] [/S:<Size> Minimun file size for delection in KByte]");
    		Console.WriteLine("    /P:\"c:\\inetpub\\logfiles");
    		Console.WriteLine("    /D:60");
    		Console.WriteLine("    /F:*.log ");
    		Console.WriteLine("    /R:yes");
    		Console.WriteLine("    /S:1");
    	}
    	catch (Exception e)
    	{
    		Console.WriteLine(e.Message);
    		throw;
    	}
    	
    }
    
	/// <summary>
	/// This function call EraseRunner in recursive mode an return deleted files count
	/// </summary>
	static int Runner(bool recursive, string path, int day, string filter, int sizeKB, bool removedir)
	{
		// Subfolders are processed before the folder's own files, so a subfolder is already
		// emptied when its removal is checked.
		int recordErased=0;
		
		// Without recursion only the given folder is cleaned and no folder is removed; the
		// starting folder itself is never removed.
		if (recursive)
		{
			string[] allfolders = Directory.GetDirectories(path);
			
			foreach (string FolderPath in allfolders)
			{
				Console.WriteLine(FolderPath);
				recordErased += Runner(recursive, FolderPath, day, filter, sizeKB, removedir);
				if (removedir)	{
					// A folder is removed only when no files or folders remain, for example one
					// whose files were all deleted and whose subfolders were removed in the
					// recursive call just above.
					if (Directory.GetDirectories(FolderPath).Length == 0 && Directory.GetFiles(FolderPath).Length == 0) {
						Directory.Delete(FolderPath);
						}
				}
			}
		 
		}
		
		recordErased += eraseRunner(path, day, filter, sizeKB);
		
		return recordErased;

	}
	
	
	/// <summary>
	/// This funcrion erase file in a specific folder
	/// </summary>
    static int eraseRunner(string FolderPath, int day, string filter = "", int fileSize = 0)
    {
    	
    	bool selected = false;
    	int recordErased = 0;
    	
    	try 
    	{
    		// The filter matches only this folder's files; subfolders are handled by Runner.
    		string[] fileEntries = Directory.GetFiles(FolderPath, filter);
    		
    		foreach (string s in fileEntries)
    		{
    			// The cutoff is midnight today minus day days: with day 60, a file must have been
    			// last written before the start of the day 60 days ago. Newer files are skipped.
    			if (File.GetLastWriteTime(s) < DateTime.Today.AddDays(-day))  selected = true;   else  {selected = false; continue; }
    			
    			FileInfo F = new FileInfo(s);
    			// fileSize is in KB and compared in bytes: /S:1 keeps only files of 1024 bytes or
    			// more, and 0 lets every file through.
    			if (F.Length >= (fileSize*1024L)) selected = true;   else  selected = false;
    			
    			if (selected) 
    			{
    				// A file that cannot be deleted is reported and the rest are still tried.
    				try
    				{
    					File.Delete(s);
    					Console.WriteLine(s);
    					recordErased++;
    				}
    				catch (Exception e)
    				{
    					Console.WriteLine(e.Message);
    				}
    			}
    		}
    		
    		
    		return recordErased;
    		
    	}
    	catch (Exception e)
    	{
    		Console.WriteLine(e.Message);
			// Any other error returns the files already deleted in this folder.
			return recordErased;
    	} 
    	
    }
	
	}
}
