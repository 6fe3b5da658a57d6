/*
 * Keeps a most-recent-first list of file paths as menu items and mirrors it to HKEY_CURRENT_USER
 * under registryKeyName. Init loads saved entries through AddFile, and AddFile and RemoveFile both
 * end in Renumber, which relabels the items and rewrites the registry. The virtual MenuItems,
 * StartIndex, EndIndex, Enable, Disable and SetFirstFile let a subclass place the entries
 * elsewhere on the menu.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace LORRITEC
{
	/// <summary>
	/// Recent-files list on a menu, kept in the registry as "File1".."FileN".
	/// The entries are submenu items of recentFileMenuItem; MruMenuInline puts them inline.
	/// </summary>
	public class MruMenu
	{
		public delegate void ClickedHandler(int number, string filename);

		protected ClickedHandler clickedHandler;
		protected MenuItem recentFileMenuItem;
		protected string registryKeyName;
		protected int numEntries=0;
		protected int maxEntries=4;
		protected int maxShortenPathLength=96;

		protected MruMenu()
		{
		}

		protected void Init(MenuItem _recentFileMenuItem, ClickedHandler _clickedHandler,
			string _registryKeyName, bool loadFromRegistry, int _maxEntries)
		{
			recentFileMenuItem=_recentFileMenuItem;
			recentFileMenuItem.Enabled=false;
			clickedHandler=_clickedHandler;
			registryKeyName=_registryKeyName;
			maxEntries=_maxEntries;
			if(registryKeyName!=null && loadFromRegistry)
			{
				RegistryKey key=Registry.CurrentUser.OpenSubKey(registryKeyName);
				if(key!=null)
				{
					// Reading from the highest number down matters because AddFile inserts at the
					// top: adding File2=b and then File1=a leaves a first, as saved.
					for(int i=maxEntries;i>=1;i--)
					{
						string file=(string)key.GetValue("File"+i);
						if(file!=null)
							AddFile(file);
					}
					key.Close();
				}
			}
		}

		public virtual Menu.MenuItemCollection MenuItems
		{
			get { return recentFileMenuItem.MenuItems; }
		}

		public virtual int StartIndex
		{
			get { return 0; }
		}

		public virtual int EndIndex
		{
			get { return numEntries; }
		}

		protected virtual void Enable()
		{
			recentFileMenuItem.Enabled=true;
		}

		protected virtual void Disable()
		{
			recentFileMenuItem.Enabled=false;
			recentFileMenuItem.MenuItems.RemoveAt(0);
		}

		protected virtual void SetFirstFile(MenuItem menuItem)
		{
		}

		/// <summary>
		/// Puts the file at the top of the list, dropping its old entry and the oldest one past maxEntries.
		/// </summary>
		public void AddFile(string filename)
		{
			// Full paths let RemoveFile's exact string match find the same file given in another
			// form, so it is not listed twice.
			filename=Path.GetFullPath(filename);
			RemoveFile(filename);
			MenuItem item=new MenuItem("",new EventHandler(OnClick));
			item.Tag=filename;
			MenuItems.Add(StartIndex,item);
			SetFirstFile(item);
			// The first entry enables the parent item; going past maxEntries drops the bottom one.
			if(numEntries++==0)
				Enable();
			if(numEntries>maxEntries)
			{
				MenuItems.RemoveAt(EndIndex-1);
				numEntries--;
			}
			Renumber();
		}

		public void RemoveFile(string filename)
		{
			for(int i=StartIndex;i<EndIndex;i++)
			{
				if((string)MenuItems[i].Tag==filename)
				{
					bool first=i==StartIndex;
					Menu.MenuItemCollection items=MenuItems;
					// Removing the last entry goes through Disable, which removes index 0, the
					// only item left in the base layout.
					if(numEntries==1)
						Disable();
					else
					{
						items.RemoveAt(i);
						if(first)
							SetFirstFile(items[i]);
					}
					numEntries--;
					Renumber();
					return;
				}
			}
		}

		private void Renumber()
		{
			for(int i=0;i<numEntries;i++)
			{
				string file=(string)MenuItems[StartIndex+i].Tag;
				// A 100-character path becomes "..." plus its last 93 characters, 96 in all.
				if(file.Length>maxShortenPathLength)
					file="..."+file.Substring(file.Length-maxShortenPathLength+3);
				MenuItems[StartIndex+i].Text="&"+(i+1)+" "+file;
			}
			if(registryKeyName==null)
				return;
			RegistryKey key=Registry.CurrentUser.CreateSubKey(registryKeyName);
			// Values past numEntries are deleted, so a shorter list leaves no stale FileN behind.
			for(int i=1;i<=maxEntries;i++)
			{
				if(i<=numEntries)
					key.SetValue("File"+i,MenuItems[StartIndex+i-1].Tag);
				else
					key.DeleteValue("File"+i,false);
			}
			key.Close();
		}

		private void OnClick(object sender, EventArgs e)
		{
			// Beside a maximized MDI child the menu shown holds copies of the entries, without their Tag.
			for(int i=StartIndex;i<EndIndex;i++)
				if(MenuItems[i].Text==((MenuItem)sender).Text)
				{
					// The handler gets a 1-based position and the full path from the matching Tag.
					clickedHandler(i-StartIndex+1,(string)MenuItems[i].Tag);
					return;
				}
		}
	}
}
