/*
 * Keeps a most-recently-used list of up to 36 path strings in an XML file, whose element names
 * come from Messages.GetMessage. The constructor loads the file, and every edit re-reads it into
 * recentFiles, changes that list, then writes a count element and one indexed element per entry
 * before saving. Index 0 in the file holds the newest entry, while the in-memory list runs oldest
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace Common.Settings
{
	public class RecentFiles
	{
		private readonly string path;

		private XmlDocument doc = new XmlDocument();

		private List<string> recentFiles = new List<string>(36);

		/// <summary>
		/// Returns the live field, filled by the last ReadRecentFilesList or edit.
		/// </summary>
		public List<string> RecentFilesList
		{
			get =>
			    recentFiles;
		}

		public RecentFiles(string filePathname)
		{
			path = filePathname;
			try
			{
				doc.Load(path);
			}
			catch (Exception ex)
			{
				// Any load failure overwrites the target with a file copied from under the working
				// directory, then loading is retried once.
				File.Copy(Environment.CurrentDirectory + Messages.GetMessage(1300), filePathname, true);
				try
				{
					doc.Load(path);
				}
				catch (Exception)
				{
					// A null doc makes Insert, Delete and Read return without doing anything; the
					// thrown message carries the first load error.
					doc = null;
					throw new Exception(Messages.GetMessage(1336) + ex.Message);
				}
			}
		}

		public void InsertRecentFile(string pathname)
		{
			if (doc == null)
			{
				return;
			}
			try
			{
				// Re-reading first makes the edit start from the file's current contents.
				ReadRecentFilesList();
				var stringBuilder = new StringBuilder();
				int i;
				for (i = 0; i < recentFiles.Count; i++)
				{
					if (pathname.Trim().Equals(recentFiles[i]))
					{
						break;
					}
				}
				// A path already present is moved to the end (newest); a new one with 36 already
				// stored drops index 0, the oldest.
				if (i < recentFiles.Count)
				{
					recentFiles.RemoveAt(i);
				}
				else if (recentFiles.Count >= 36)
				{
					recentFiles.RemoveAt(0);
				}
				recentFiles.Add(pathname.Trim());
				doc[Messages.GetMessage(1436)][Messages.GetMessage(1462)].InnerText = recentFiles.Count.ToString();
				// For list [a,b,c], element 2 gets a and element 0 gets c. Each indexed element
				// must already exist, or the indexer yields null and the write fails.
				for (i = recentFiles.Count - 1; i >= 0; i--)
				{
					stringBuilder.Remove(0, stringBuilder.Length);
					stringBuilder.Append(Messages.GetMessage(1486) + i);
					doc[Messages.GetMessage(1436)][stringBuilder.ToString()].InnerText = recentFiles[recentFiles.Count - i - 1];
				}
				doc.Save(path);
			}
			catch
			{
				throw new Exception(Messages.GetMessage(1506));
			}
		}

		public void CleanRecentFileList()
		{
			try
			{
				ReadRecentFilesList();
				doc[Messages.GetMessage(1436)][Messages.GetMessage(1462)].InnerText = Messages.GetMessage(542);
				var stringBuilder = new StringBuilder();
				for (int i = recentFiles.Count - 1; i >= 0; i--)
				{
					stringBuilder.Remove(0, stringBuilder.Length);
					stringBuilder.Append(Messages.GetMessage(1486) + i);
					doc[Messages.GetMessage(1436)][stringBuilder.ToString()].InnerText = Messages.GetMessage(1608);
				}
				doc.Save(path);
			}
			catch (Exception)
			{
				throw new Exception(Messages.GetMessage(1620));
			}
		}

		public void DeleteRecentFile(string pathname)
		{
			if (doc == null)
			{
				return;
			}
			try
			{
				ReadRecentFilesList();
				var stringBuilder = new StringBuilder();
				int i;
				for (i = 0; i < recentFiles.Count; i++)
				{
					if (pathname.Trim().Equals(recentFiles[i]))
					{
						break;
					}
				}
				if (i < recentFiles.Count)
				{
					recentFiles.RemoveAt(i);
				}
				doc[Messages.GetMessage(1436)][Messages.GetMessage(1462)].InnerText = recentFiles.Count.ToString();
				for (int j = recentFiles.Count - 1; j >= 0; j--)
				{
					stringBuilder.Remove(0, stringBuilder.Length);
					stringBuilder.Append(Messages.GetMessage(1486) + j);
					doc[Messages.GetMessage(1436)][stringBuilder.ToString()].InnerText = recentFiles[recentFiles.Count - j - 1];
				}
				doc.Save(path);
			}
			catch
			{
				throw new Exception(Messages.GetMessage(1620));
			}
		}

		public void ReadRecentFilesList()
		{
			if (doc == null)
			{
				return;
			}
			try
			{
				recentFiles.Clear();
				var stringBuilder = new StringBuilder();
				// Reading from count-1 down to 0 puts the oldest entry first, reversing the write
				// order.
				for (int i = Convert.ToInt32(doc[Messages.GetMessage(1436)][Messages.GetMessage(1462)].InnerText.Trim()) - 1; i >= 0; i--)
				{
					stringBuilder.Remove(0, stringBuilder.Length);
					stringBuilder.Append(Messages.GetMessage(1486) + i);
					recentFiles.Add(doc[Messages.GetMessage(1436)][stringBuilder.ToString()].InnerText);
				}
			}
			catch
			{
				throw new Exception(Messages.GetMessage(1726));
			}
		}
	}
}
