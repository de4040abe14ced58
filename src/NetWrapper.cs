using System;
using System.Collections.Generic;
using CMPNetModule;

namespace CopyDesign
{
	/// <summary>
	/// Builds host script commands and calls them through the host module.
	/// </summary>
	public class NetWrapper{
		public enum SelectionAddOptions { None, Mark, Filter, Selection };

		private CCustomerNetModuleBase m_module;

		public CCustomerNetModuleBase NetModule
		{
			get { return m_module; }
		}

		public NetWrapper(CCustomerNetModuleBase module)
		{
			m_module = module;
		}

		/// <summary>
		/// Gets the DTY value.
		/// </summary>
		/// <param name="attribute">The attribute.</param>
		/// <returns></returns>
		public string DTY(string attribute)
		{
			string result = m_module.Substitute("#(DTY:" + attribute + ")");
			return result;
		}

		public bool IsLocked()
		{
			// The host answers TRUE or FALSE; any other reply throws.
			string result = m_module.Substitute("#(==islocked())");
			return ConvertToBool(result);
		}

        public bool MyLock()
		{
			string result = m_module.Substitute("#(==mylock())");
			return ConvertToBool(result);
		}
		public bool Exist(string fileName)
		{
			// The file name is put in as is, with no quotes added.
			string result = m_module.Substitute("#(==exist(" + fileName + "))");
			return ConvertToBool(result);
		}

        public string KeepStatus()
        {
            // The host function leaves its result in the return string, which is read right after,
            // so the two calls must stay in this order.
            m_module.CallFunction("CopyDesignKeepStatus", "");
            return m_module.Substitute("#( ___ReturnString)");
        }

        public string IsRelatedDrawingDoc()
        {
            m_module.CallFunction("IsRelatedDrawingDoc", "");
            return m_module.Substitute("#( ___ReturnString)");
        }

        public string GetFieldNumber(string fieldName)
        {
            return m_module.Substitute("#(=field(" + fieldName + "))");
        }

        public string KeyGen(string genField, string startValue)
        {
            // Keygen form without a key type; the trailing space before the closing parenthesis is
            // part of the command.
            string textTag = "#(Keygen {0}=\"{1}\" )";
            string cm = string.Format(textTag, genField, startValue);
            return m_module.Substitute(cm);
        }

        public string KeyGen(string genField, string startValue, string keyType)
        {
            // Here a colon follows Keygen and the key type is added after the start value.
            string textTag = "#(Keygen:{0}=\"{1}\", {2})";
            string cm = string.Format(textTag, genField, startValue, keyType);
            return m_module.Substitute(cm);
        }

        public string GetValidIDENT(string folderType)
        {
            // The host function puts the new ident into VALID_NEW_IDENT, which is read after it
            // returns.
            m_module.CallFunction("commonIDENTKeygen", folderType);

            return m_module.Substitute("$VALID_NEW_IDENT");
        }

        public string DocName(int n)
        {
            // Only document name slots 0 to 5 are accepted.
            if(n<0 || n>5)
                throw new Exception("Invalid value");
            return m_module.Substitute("#(DOCNAME" + n.ToString() + ")");
        }

        public bool Doc0Exist()
        {
            string result = m_module.Substitute("#(==doc0exist())");
            return ConvertToBool(result);
        }


		/// <summary>
		/// Restore the lock state. The file will be locked after copying files.
		/// </summary>
		public void Unlock()
		{
			// A return of 0 means success; any other code throws with a text for that code.
			int result = m_module.CallFunction("___UnLock", "");
			if (result != 0)
			{
				string text;
				switch (result)
				{
					case 1:
						text = "The user currently logged on does not have the right to run this function.";
						break;
					case 6:
						text = "Reservations cannot be revoked by the application, which is usually not installed.";
						break;
					default:
						text = "Unknown error";
						break;
				}
				throw new Exception(text);
			}
		}

		public void ShellOpen(string file)
		{
			m_module.CallFunction("___Shell", "shellexecute( open \"" + file + "\" )");
		}

		/// <summary>
		/// Locks the record buffer. An exception will be thrown if failed.
		/// </summary>
		public void Lock()
		{
			// Any code other than 0 throws; unknown codes get the same message as code 4.
			int result = m_module.CallFunction("___Lock", "");
			if (result != 0)
			{
				string text;
				switch (result)
				{
					case 2:
						text = m_module.Substitute("#TxMSG1801");
						break;
					case 3:
						text = m_module.Substitute("#TxMSG1802");
						break;
					case 4:
						text = m_module.Substitute("#TxMSG1803");
						break;
					case 5:
						text = m_module.Substitute("#TxMSG1804");
						break;
					case 6:
						// Code 6 takes its message from a host variable instead of a fixed text.
						text = m_module.Substitute("$ApplLockErrMsg");
						break;
					default:
						text = m_module.Substitute("#TxMSG1803");
						break;
				}
				throw new Exception(text);
			}
		}

		/// <summary>
		/// Opens the new record. 
		/// </summary>
		public void OpenNew()
		{
			m_module.CallFunction("OpenNew", null);
		}

		/// <summary>
		/// Creates a list selection. 
		/// </summary>
		/// <param name="listName">Name of the list. In the CDB Language, it is an ID, so not need to add quote.</param>
		public void Selection_Create(string listName)
		{
			m_module.CallFunction("___Selection", "Create " + listName);
		}

		public string Where(EntityType type, string sqlWhereClause, string expression)
		{
			string typeName = string.Empty;
			string cm = "#(where ";
			// The db= clause is added only when a type is given; the typeName placeholder is then
			// unused.
			if (type != null)
			{
				cm += "\"db={0}\" ";
				typeName = type.Name;
			}
			cm += "\"{1}\" {2})";
			string whereClause = string.Format(cm, typeName, sqlWhereClause, expression);
			return m_module.Substitute(whereClause);
		}

		/// <summary>
		/// Adds the found record to the selection list. 
		/// </summary>
        /// <param name="listName">Name of the list. In the CDB Language, it is an ID, so not need to add quote..</param>
		/// <param name="options">The options</param>		
		/// <param name="selectionName">The listName name of the selection Name.</param>
		/// <exception cref="Exception">Unknown option</exception>
		/// <remarks>You can call this function multiple times (consecutively or nested). This function makes it easy to combine the results of two selections (List Union).</remarks> 
		public void Selection_Add(string listName, SelectionAddOptions options, string selectionName)
		{
			// Each option adds its own keyword; only Selection uses selectionName.
			string cm = "Add " + listName;
			switch (options)
			{
				case SelectionAddOptions.None:
					break;
				case SelectionAddOptions.Mark:
					cm += " Mark";
					break;
				case SelectionAddOptions.Filter:
					cm += " Filt";
					break;
				case SelectionAddOptions.Selection:
					cm += " Sele " + selectionName;
					break;
				default:
					throw new Exception("Unknown option");
			}
			m_module.CallFunction("___Selection", cm);
		}
		
		public void Selection_Enumerate(string listName, string functionName)
		{
			m_module.CallFunction("___Selection", "Enumerate " + listName + " " + functionName);
		}

		/// <summary>
		/// Deletes the indicated selection list from the list of created selection lists.
		/// </summary>
        /// <param name="listName">Name of the list. In the CDB Language, it is an ID, so not need to add quote.</param>
		public void Selection_Destroy(string listName)
		{
			m_module.CallFunction("___Selection", "Destroy " + listName);
		}

		public void ReturnString(string value)
		{
			m_module.CallFunction("___ReturnString", value);
		}

		/// <summary>
		/// Find configuration of a product structure with given properties and for each entry found, use a callback function to process it.
		/// </summary>
        /// <param name="type">The type.</param>
        /// <param name="whereCondition">The where condition. No double quote is need.</param>
        /// <param name="function">The function, it is an ID, so not need to add quote.</param>
		/// <param name="parameter">Custom functions require at least 3 parameters. A parameter value of keyword &quot;NULL&quot; (without quotes) results in passing an empty string to the custom function.</param>
		public void ForAllRela(EntityType type, string whereCondition, string function, string parameter)
		{
			// Without a type the db= part is left out; the parameter is appended only when it is
			// not empty.
			string cm = string.Empty;
			string typeName = string.Empty;
			if (type != null)
			{
				cm += "db={0} ";
                typeName = type.Name;
			}
			cm += "\"{1}\" {2}";
			if (parameter != null && parameter.Length > 0)
			{
				cm += " {3}";
			}
			// Placeholders that are not in the format string are ignored by string.Format, so the
			// unused arguments do no harm.
			string result = string.Format(cm, typeName, whereCondition, function, parameter);
			m_module.CallFunction("___ForAllRela", result);
		}

		/// <summary>
        /// Traverses a created product structure without limit to find the entries corresponding to the specified query and to execute a function on each of them.
		/// </summary>
        /// <param name="type">The type.</param>
        /// <param name="whereCondition">The where condition.No double quote is need.</param>
        /// <param name="function">The function. it is an ID, so not need to add quote.</param>
		/// <param name="parameter">Custom functions require at least 3 parameters. 
		/// The first parameter is the ( potential ) associated product structure, the second is the predecessor that was used to find the current product structure,
		/// and the third one is the Aimkey of the relationship record. 
		/// A parameter value of keyword &quot;NULL&quot; (without quotes) results in passing an empty string to the custom function.</param>
		public void ForRela(EntityType type, string whereCondition, string function, string parameter)
		{
			string cm = string.Empty;
			string typeName = string.Empty;
			if (type != null)
			{
				cm += "db={0} ";
				typeName = type.Name;
			}
			cm += "\"{1}\" {2}";
			if (parameter != null && parameter.Length > 0)
			{
				cm += " {3}";
			}
			string result = string.Format(cm, typeName, whereCondition, function, parameter);
			m_module.CallFunction("___ForRela", result);
		}

        /// <summary>
        /// Retrieves a stock record and processes it,The where condition is evaluated against all Datatype entity types in the current database view.
        /// </summary>
        /// <param name="dbType">Type of the db.</param>
        /// <param name="whereCondition">The where condition.No double quote is need.</param>
        /// <param name="function">The function. it is an ID, so not need to add quote.</param>
        /// <param name="parameter">Custom functions require at least 2 parameters. The second parameter is that specified via the system variable $ATTRIBUTE_FOR_RELATA; 
        /// this variable is automatically created by the ___ForAllRelaH system function. 
        /// In this way, the second parameter can be the origin of the business relationship, for example.  
        /// A parameter value of keyword &quot;NULL&quot; (without quotes) results in passing an empty string to the custom function.</param>
        public void ForAllRelaH(string dbType, string whereCondition, string function,string parameter)
        {
            string cm = string.Empty;
            string typeName = string.Empty;
            // Unlike the other traversals an empty string, not null, leaves out the db clause, and
            // a null dbType would be passed to the format.
            if (dbType != string.Empty)
            {
                cm += "db={0} ";
                typeName = dbType;
            }
            cm += "\"{1}\" {2}";
            if (parameter != null && parameter.Length > 0)
            {
                cm += " {3}";
            }
            string result = string.Format(cm, typeName, whereCondition, function, parameter);
            m_module.CallFunction("___ForAllRelaH", result);
        }

        /// <summary>
        /// Retrieves all entries of the selected entity type(from the current database view) and processes them.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="function">The function. it is an ID, so not need to add quote.</param>
        /// <param name="parameter">Custom functions require at least 2 parameters. The second parameter is that specified via the system variable $ATTRIBUTE_FOR_RELATA; 
        /// this variable is automatically created by the ___ForTable system function. 
        /// In this way, the second parameter can be the origin of the business relationship, for example, or PARENTEKEY for a After Entry action function.
        /// A parameter value of keyword &quot;NULL&quot; (without quotes) results in passing an empty string to the custom function.</param>
        public void ForTable(EntityType type, string function, string parameter)
        {
            string cm = string.Empty;
            string typeName = string.Empty;
            if (type != null)
            {
                cm += "db={0} ";
                typeName = type.Name;
            }
            // The function name sits in quotes, and the parameter takes slot 2 because this
            // command has no where clause.
            cm += "\"{1}\"";
            if (parameter != null && parameter.Length > 0)
            {
                cm += " {2}";
            }
            string result = string.Format(cm, typeName, function, parameter);
            m_module.CallFunction("___ForTable", result);
        }

        public void Map(string operation, string name)
        { 
            // For example, operation "Set" and name "X" give "Set X".
            string textTag = "{0} {1}";
            string sm = string.Format(textTag, operation, name);
            m_module.CallFunction("___Map", sm);
        }

		/// <summary>
		/// Converts the string representation of a boolean to its <see cref="Boolean"/> equivalent. 
		/// </summary>
		/// <param name="str">The string representation of a boolean to convert </param>
		/// <exception cref="Exception">str is not valid</exception>
		/// <returns>then result of converting</returns>
		private bool ConvertToBool(string str)
		{
			// Only the exact upper-case words are accepted; any other reply, including lower case,
			// throws.
			if (str == "TRUE")
			{
				return true;
			}
			if (str == "FALSE")
			{
				return false;
			}

			throw new Exception("Unknown return value");
		}
	}
}
