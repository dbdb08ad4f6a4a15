/*
 * Holds exposed members as a typed list of MemberStruct. LoadMembers loads a DLL from
 * PATH_ExposedDLLPath, reads its XML description through the Expose property and hands it the
 * shared globals. ParseExposedMemberFile then walks each members/member node, turning it into a
 * MemberStruct and adding it unless an equal member is already present. Duplicate nodes and nodes
 * that fail with a message are cut from the XML, and the pruned XML is handed back through the ref
 * string. Each Add raises the add event with the new index.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Text;

using ErrorReporting;
using WebAutomationReferences;
using Common;
using System.Reflection;
using System.Xml;
using Globals = WebAutomationReferences.Globals;

namespace WebAutomationReferences
{
	public class MemberCollectionClass
	{
		public MemberCollectionClass() {}

		public class MemberCollection: CollectionBase
		{
			#region Private Event Stuff
			/// <summary>
			/// One manager reused by every ParseExposedMemberFile call; each call reloads it with
			/// the new XML, so it holds only the last document parsed.
			/// </summary>
			private XmlMgr.XmlMgr m_XmlMgr	= new XmlMgr.XmlMgr();
			/// <summary>
			/// The accessors forward to the private delegate that Add invokes.
			/// </summary>
			protected internal event OnValueAdded_EventHandler OnMemberAdd_Event { add { OnAdd_Event += value; } remove { OnAdd_Event -= value; } }
			private OnValueAdded_EventHandler OnAdd_Event; 
			#endregion
		
			public bool LoadMembers(string strDllName, string strNameSpace, string strClass)
			{
				bool bSuccess					= false;
				Type exposedClassType			= null;
				string strXml					= "";
				
				try
				{
        Assembly assembly   = Assembly.LoadFrom(Product.ProductInformation.PATH_ExposedDLLPath + strDllName);
        // A class that is not found leaves the type null, and the next call throws. The invoke
        // target is this collection, not an instance of the loaded type, so Expose and myGlobals
        // must be static. Any exception is shown by the catch below and gives false.
        exposedClassType    = assembly.GetType(strNameSpace + "." + strClass);
					
					// Get the expose
					strXml = (string)exposedClassType.InvokeMember("Expose", BindingFlags.GetProperty, null, this, null);
						
					// Load passed in global variables
					exposedClassType.InvokeMember("myGlobals", BindingFlags.SetProperty, null, this, new object[] {Globals.g_GlobalRefs});
					
					bSuccess = ParseExposedMemberFile(strDllName, ref strXml);
				}
				catch(System.Exception err)
				{
					ElroLor.Globals.ShowError(err, "LoadMembers");
					bSuccess = false;
				}
				
				return bSuccess;
			}

			public bool ParseExposedMemberFile(string strDllName, ref string strXml)
			{
				bool bSuccess					= true;
				XmlNode nodeMember				= null;
				MemberStruct member;
				string strErrorMessage			= "";
				XmlNode removeNode				= null;
        Globals.FunctionStruct testForDupFunction;

				string strMemeberXPath			= "members/member";
#region Load xml
				// Load the passed in string into the Exposed XML file class
				if(!m_XmlMgr.LoadXmlStr(strXml))
				{
					strXml = "";
					return false;
				}
#endregion
#region Load Members
				// Load all members
				nodeMember = m_XmlMgr.GetXmlNode(strMemeberXPath);
				
				// Members are processed in document order. A member whose function signature
				// cannot be extracted is left in the XML but not added.
				while(nodeMember != null)
				{
					testForDupFunction = CommonOTTView.ExtractFunction(strDllName, nodeMember.OuterXml);
					if (null != testForDupFunction)
					{
						// A member already in the collection with the same DLL, namespace, class,
						// name and parameter types counts as a duplicate. It is removed from the
						// XML, which also makes the method return false.
						member = Find(testForDupFunction);
						if (null == member)
						{
							member = new MemberStruct();
							strErrorMessage = "";

							// Try to Add the member
							if(member.LoadMember(strDllName, nodeMember.OuterXml, ref strErrorMessage))
								this.Add(member);
							else if (strErrorMessage.Length > 0)
							{
								// Only a failure that returned a message is reported and removed.
								// A failure with an empty message, such as a void function
								// rejected by ParseMember, leaves the node in the XML and is
								// skipped silently.
								MessageBox.Show(strErrorMessage + "\r\n\r\nSo it is being removed.", 
									"Ixmerio Functional Tester", 
									System.Windows.Forms.MessageBoxButtons.OK, 
									System.Windows.Forms.MessageBoxIcon.Error);
								removeNode = nodeMember;
								bSuccess = false;
							}
						}
						else
						{
							removeNode = nodeMember;
							bSuccess = false;
						}
					}
					// The next sibling must be read before the node is detached, because a removed
					// node no longer has siblings and the walk would stop there.
					nodeMember = nodeMember.NextSibling;

					if (null != removeNode)
					{
            // Remove the node that could not be added
            removeNode.ParentNode.RemoveChild(removeNode);
						removeNode = null;
					}
				}
#endregion

				// Written back even when members were rejected, so callers receive the XML without
				// those nodes.
				strXml = m_XmlMgr.TopXmlNode.InnerXml;
				return bSuccess;
			}

      #region CollectionBase Functions
      public MemberStruct this[int index]
      {
        get { return (MemberStruct)List[index]; }

        set { List[index] = value; }
      }

			public int Add(MemberStruct value)
			{
				int index = 0;
				// The event fires after List.Add, so a handler can read the new member at the
				// index it is given.
				index = List.Add(value);
				if (OnAdd_Event != null)
					OnAdd_Event(index);
				return index;
			}

			public MemberStruct Find(FunctionC functionC)
			{
				if (functionC == null)
					return null;

				return Find(functionC.DllName, functionC.NameSpace, functionC.ClassName, functionC.FunctionName, functionC.Variables);
			}

			public MemberStruct Find(Globals.FunctionStruct Function)
			{
				if (Function == null)
					return null;
				else
					return Find(Function.DllName, Function.NameSpace, Function.ClassName, Function.FunctionName, Function.Variables);
			}

			/// <summary>
			/// Matches on DLL, namespace, class and function name, then on parameter count and each
			/// parameter's friendly type in order. A null Variables matches only a member with no
			/// parameters; if none matches, null is returned.
			/// </summary>
			public MemberStruct Find(string strDllName, string strNameSpace, string strClassName, string strFunctionName, ValueStructerCollection Variables)
			{
				bool bFound = false;
				for(int i=0;i<List.Count;i++)
				{
					MemberStruct tmpMemberStruct = (MemberStruct)List[i];

					if(tmpMemberStruct.Function.DllName == strDllName && 
						tmpMemberStruct.Function.NameSpace == strNameSpace && 
						tmpMemberStruct.Function.ClassName == strClassName &&
						tmpMemberStruct.Function.FunctionName == strFunctionName)
					{
						// With no caller variables, only a zero-parameter member matches;
						// otherwise the count check below fails and the search moves on.
						if(Variables == null)
							if(tmpMemberStruct.Function.Variables.Count == 0)
								return (MemberStruct)List[i];

						if(Variables != null && tmpMemberStruct.Function.Variables.Count == Variables.Count)
						{
							bFound = true;
							for(int j=0;j<tmpMemberStruct.Function.Variables.Count;j++)
							{
								// Compares the member's declared type, passed through
								// TypeFriendly, with the caller's base type position by position,
								// so (String, Int32) does not match (Int32, String).
								if(Globals.TypeFriendly(tmpMemberStruct.Function.Variables[j].type) != Variables[j].TypeStruct.BaseType)
								{
									bFound = false;
									break;
								}
							}
							if(bFound)
								return (MemberStruct)List[i];
						}
					}
				}
				return null;
			}

			public bool UpdateValue(int nIndex, MemberStruct myMemberStruct)
			{
				// Out-of-range indexes return false instead of throwing.
				if(nIndex < 0 || List.Count <= nIndex)
					return false;

				List[nIndex] = myMemberStruct;
				return true;
			}

			public int IndexOf(MemberStruct value)
			{
				return List.IndexOf(value);
			}

			public void Insert(int index, MemberStruct value)
			{
				List.Insert(index, value);
			}

			public void Remove(MemberStruct value)
			{
				// Removing a member that is not in the list throws ArgumentException rather than
				// being ignored.
				int index = List.IndexOf(value);
				if (index < 0)
					throw new ArgumentException("Value is not within the collection.", "value");
     
				List.Remove(value);
			}

      public void RemoveAt(int Index)
      {   
        // Goes through Remove, so an invalid index throws from the List indexer before anything is
        // removed.
        Remove((MemberStruct)List[Index]);
      }

			public void Clear()
			{
				// Removes from the front one at a time, so OnRemove runs for every member.
				while(List.Count > 0)
					RemoveAt(0);
			}

			public bool Contains(MemberStruct value) 
			{
				return List.Contains(value);
			}

			protected override void OnInsert(int index, object value)
			{
				if (!(value is MemberStruct))
					throw new ArgumentException("value must be of type MemberStruct.","value");
			}

			protected override void OnRemove(int index, object value)
			{
				if (!(value is MemberStruct))
					throw new ArgumentException("value must be of type MemberStruct.","value");
			}

			protected override void OnSet(int index, object oldValue, object newValue)
			{
				if (!(newValue is MemberStruct))
					throw new ArgumentException("newValue must be of type MemberStruct.","newValue");
			}

			/// <summary>
			/// CollectionBase calls this before inserts, sets and removes, so only MemberStruct
			/// values, never null, can enter the list.
			/// </summary>
			protected override void OnValidate(object value)
			{
				if (!(value is MemberStruct))
					throw new ArgumentException("Value must be of type MemberStruct.");
			} 
      #endregion
		}
	}
}
