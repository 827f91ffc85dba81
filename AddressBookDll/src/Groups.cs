/*
 * Keeps address groups as a flat, insertion-ordered list in which each group points to its parent
 * by UID, and parent 0 marks a root.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace AddressBookDll
{
	public class Groups
	{
		ArrayList GroupsTree;
		public Groups()
		{
			GroupsTree = new ArrayList();
		}
		public void RemoveGroup(AddrGroup addrg)
		{
			GroupsTree.Remove(addrg);
		}
		/// <summary>
		/// Returns the list index of the last group with the given UID, or -1.
		/// </summary>
		private int FindContactByUID(UInt32 UID)
		{
			int resUID = -1;
			if (GroupsTree.Count > 0) 
			{
				for (int i=0; i<GroupsTree.Count; i++)
				{
					if (((AddrGroup)GroupsTree[i]).UID == UID) resUID = i;
				}
			}
			return resUID;
		}
		/// <summary>
		/// A child group is accepted only after its parent is already present; otherwise it is not
		/// added and false is returned. Duplicate UIDs are not checked.
		/// </summary>
		public bool AddGroup(AddrGroup newGroup)
		{
			//если вершина
			if (newGroup.Parent == 0)
			{
				GroupsTree.Add(newGroup);
			}
			else
			{
				//ищем родительский вершину
				if  (FindContactByUID(newGroup.Parent) > -1) 
					//если вершина есть добавляем 
				{
					GroupsTree.Add(newGroup);				
				}
				else
				{
					return false;
				}
			}			
			return true;
		}

		/// <summary>
		/// Returns null for an empty collection, otherwise the groups whose Parent equals UID,
		/// possibly none; passing 0 gives the roots.
		/// </summary>
		public ArrayList ReturnGroupsBYParentID(UInt32 UID)
		{
			if (GroupsTree.Count == 0) return null;
			ArrayList retArrList = new ArrayList();
			for (int i = 0; i<GroupsTree.Count; i++)
			{
				if (((AddrGroup)GroupsTree[i]).Parent == UID)
				{
					retArrList.Add(GroupsTree[i]);
				}
			}
			return retArrList;

		}

		public IEnumerator GetEnumerator()
		{
			return GroupsTree.GetEnumerator();
		}



	}

}
