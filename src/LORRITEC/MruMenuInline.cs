/*
 * Shows the recent-file entries directly in the menu that holds a given item, not in a submenu of
 * their own. The block of entries is located through firstMenuItem: StartIndex is that item's
 * position in its parent menu, and EndIndex adds numEntries to it. Every constructor sets
 * maxShortenPathLength to 128 and firstMenuItem before calling Init. Enable takes the placeholder
 * item out. SetFirstFile moves the anchor to a new first entry. Disable puts the placeholder back
 * where the anchor was.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32; 

namespace LORRITEC
{
	/// <summary>
	/// Subclass of MruMenu that inserts itself right after the specified menu item
	/// </summary>
	public class MruMenuInline : MruMenu
	{
		/// <summary>
		/// Anchor of the inline block. It starts as the placeholder item that was passed in and is
		/// replaced through SetFirstFile.
		/// </summary>
		protected MenuItem	firstMenuItem;
		
		public MruMenuInline(MenuItem _recentFileMenuItem, ClickedHandler _clickedHandler)
		{
			maxShortenPathLength=128; 
			firstMenuItem = _recentFileMenuItem;
			// Uses no registry key, does not load from the registry, and allows 4 entries.
			Init(_recentFileMenuItem, _clickedHandler, null, false, 4);
		}
		public MruMenuInline(MenuItem _recentFileMenuItem, ClickedHandler _clickedHandler,
			int _maxEntries)
		{
			maxShortenPathLength=128; 
			firstMenuItem = _recentFileMenuItem;
			Init(_recentFileMenuItem, _clickedHandler, null, false, _maxEntries);
		}
		
		public MruMenuInline(MenuItem _recentFileMenuItem, ClickedHandler _clickedHandler,
			string _registryKeyName)
		{
			maxShortenPathLength=128; 
			firstMenuItem = _recentFileMenuItem;
			Init(_recentFileMenuItem, _clickedHandler, _registryKeyName, true, 4);
		}

		public MruMenuInline(MenuItem _recentFileMenuItem, ClickedHandler _clickedHandler,
			string _registryKeyName, int _maxEntries)
		{
			maxShortenPathLength=128; 
			firstMenuItem = _recentFileMenuItem;
			Init(_recentFileMenuItem, _clickedHandler, _registryKeyName, true, _maxEntries);
		}

		public MruMenuInline(MenuItem _recentFileMenuItem, ClickedHandler _clickedHandler,
			string _registryKeyName, bool loadFromRegistry)
		{
			maxShortenPathLength=128; 
			firstMenuItem = _recentFileMenuItem;
			Init(_recentFileMenuItem, _clickedHandler, _registryKeyName, loadFromRegistry, 4);
		}

		public MruMenuInline(MenuItem _recentFileMenuItem, ClickedHandler _clickedHandler,
			string _registryKeyName, bool loadFromRegistry, int _maxEntries)
		{
			maxShortenPathLength=128; 
			firstMenuItem = _recentFileMenuItem;
			Init(_recentFileMenuItem, _clickedHandler, _registryKeyName, loadFromRegistry, _maxEntries);
		}

		public override Menu.MenuItemCollection MenuItems 
		{
			// The entries share the anchor's parent menu, so the anchor must already be attached
			// to a menu.
			get { return firstMenuItem.Parent.MenuItems;  }
		}

		public override int StartIndex
		{
			get { return firstMenuItem.Index; }
		}

		public override int EndIndex
		{
			// For example, with the anchor at index 3 and 4 entries, this returns 7.
			get { return StartIndex + numEntries; }
		}

		protected override void Enable()
		{
			// Remove empty menu item
			MenuItems.Remove(recentFileMenuItem);
		}

		protected override void SetFirstFile(MenuItem menuItem)
		{
			firstMenuItem = menuItem;
		}
		
		protected override void Disable()
		{
			// Inserting the placeholder at the anchor's index moves the anchor down by one, so the
			// anchor can then be removed without the block shifting. Only the anchor item is
			// removed here.
			MenuItems.Add(firstMenuItem.Index, recentFileMenuItem);
			MenuItems.Remove(firstMenuItem);
			firstMenuItem = recentFileMenuItem;
		}
	}
}
