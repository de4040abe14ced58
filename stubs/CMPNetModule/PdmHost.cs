// Stand-in for the PDM host program (CMPNetModule): not the real host. A small in-memory PDM,
// loaded from pdm-data.txt, that answers the plug-in's substitutions and function calls from its
// own data and state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CMPNetModule
{
    /// <summary>A record: its entity type and its fields.</summary>
    public class PdmRecord
    {
        public string Type = string.Empty;
        public readonly Dictionary<string, string> Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string this[string field]
        {
            get { string value; return Fields.TryGetValue(field, out value) ? value : string.Empty; }
            set { Fields[field] = value; }
        }
    }

    /// <summary>The host's in-memory PDM: data, current record, variables, buffers and keys.</summary>
    public class PdmHost
    {
        private class FieldDef { public string Name, DataType; public int Length; }

        private const string StructureType = "STRUCTURE";
        private readonly Dictionary<string, List<FieldDef>> m_types = new Dictionary<string, List<FieldDef>>();
        private readonly Dictionary<string, Dictionary<string, string>> m_ini = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> m_cfg = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> m_vars = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> m_texts = new Dictionary<string, string>();
        private readonly List<PdmRecord> m_records = new List<PdmRecord>();
        private readonly List<PdmRecord> m_structure = new List<PdmRecord>();
        private readonly HashSet<string> m_marked = new HashSet<string>();
        private readonly Dictionary<string, string> m_locks = new Dictionary<string, string>();
        private readonly Dictionary<string, PdmRecord> m_buffers = new Dictionary<string, PdmRecord>();
        private readonly Dictionary<string, List<PdmRecord>> m_lists = new Dictionary<string, List<PdmRecord>>();
        private readonly HashSet<string> m_reserved = new HashSet<string>();
        private bool m_reserveKeys;
        private string m_returnString = string.Empty;
        private PdmRecord m_current = new PdmRecord();
        private CCustomerNetModuleBase m_module;

        /// <summary>The user this session runs as; locks of other users are in the data.</summary>
        public string User = "me";
        /// <summary>Every prompt (read()) and every file opened through the shell, in order.</summary>
        public readonly List<string> Prompts = new List<string>();
        public readonly List<string> OpenedFiles = new List<string>();
        public readonly List<string> MapCalls = new List<string>();

        /// <summary>Loads the data file; PRGPATH is the folder that holds it.</summary>
        public static PdmHost Load(string dataFile)
        {
            PdmHost host = new PdmHost();
            foreach (string raw in File.ReadAllLines(dataFile))
            {
                if (raw.Trim().Length == 0 || raw.StartsWith("#"))
                    continue;
                string[] p = raw.Split('|');
                switch (p[0])
                {
                    case "type":
                        host.m_types[p[1]] = p.Skip(2).Select(f => f.Split(':')).Select(f =>
                            new FieldDef { Name = f[0], DataType = f[1], Length = int.Parse(f[2]) }).ToList();
                        break;
                    case "ini": host.Section(p[1])[p[2]] = p[3]; break;
                    case "cfg": host.m_cfg[p[1]] = p[2]; break;
                    case "var": host.m_vars[p[1]] = p[2]; break;
                    case "text": host.m_texts[p[1]] = p[2]; break;
                    case "rec":
                        PdmRecord rec = new PdmRecord { Type = p[1] };
                        foreach (string assignment in p.Skip(2))
                        {
                            int eq = assignment.IndexOf('=');
                            rec[assignment.Substring(0, eq)] = assignment.Substring(eq + 1);
                        }
                        host.m_records.Add(rec);
                        break;
                    case "struct":
                        PdmRecord line = new PdmRecord { Type = StructureType };
                        line["AIMKEY"] = p[1]; line["PARENT"] = p[2]; line["CHILD"] = p[3];
                        host.m_structure.Add(line);
                        break;
                    case "lock": host.m_locks[p[1]] = p[2]; break;
                    case "mark": host.m_marked.Add(p[1]); break;
                }
            }
            host.m_vars["PRGPATH"] = Path.GetDirectoryName(Path.GetFullPath(dataFile));
            return host;
        }

        /// <summary>Hands a module this host; functions the host does not know go to its methods.</summary>
        public void Attach(CCustomerNetModuleBase module)
        {
            m_module = module;
            module.Host = this;
        }

        /// <summary>Makes the record with this IDENT current.</summary>
        public void Open(string ident)
        {
            m_current = m_records.First(r => r["IDENT"] == ident);
        }

        /// <summary>Changes a CFG attribute, as the host's configuration would.</summary>
        public void SetCfgAttribute(string name, string value) { m_cfg[name] = value; }

        public string GetVariable(string name)
        {
            string value;
            return m_vars.TryGetValue(name, out value) ? value : string.Empty;
        }

        public void SetVariable(string name, string value) { m_vars[name] = value; }

        private Dictionary<string, string> Section(string name)
        {
            Dictionary<string, string> section;
            if (!m_ini.TryGetValue(name, out section))
                m_ini[name] = section = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            return section;
        }

        private string Ini(string section, string key)
        {
            string value;
            return Section(section).TryGetValue(key, out value) ? value : string.Empty;
        }

        #region Substitution
        public string Substitute(string text)
        {
            if (text == null)
                return string.Empty;
            StringBuilder sb = new StringBuilder();
            int i = 0;
            while (i < text.Length)
            {
                if (string.CompareOrdinal(text, i, "#(", 0, 2) == 0)
                {
                    int end = MatchingParen(text, i + 1);
                    sb.Append(Evaluate(text.Substring(i + 2, end - i - 2)));
                    i = end + 1;
                }
                else if (string.CompareOrdinal(text, i, "##", 0, 2) == 0 && NameAt(text, i + 2).Length > 0)
                {
                    string name = NameAt(text, i + 2);
                    sb.Append(m_current[name]);
                    i += 2 + name.Length;
                }
                else if (string.CompareOrdinal(text, i, "#Tx", 0, 3) == 0 && NameAt(text, i + 3).Length > 0)
                {
                    string code = NameAt(text, i + 3);
                    string value;
                    sb.Append(m_texts.TryGetValue(code, out value) ? Substitute(value) : string.Empty);
                    i += 3 + code.Length;
                }
                else if (text[i] == '$' && NameAt(text, i + 1).Length > 0)
                {
                    string name = NameAt(text, i + 1);
                    sb.Append(GetVariable(name));
                    i += 1 + name.Length;
                }
                else
                {
                    sb.Append(text[i++]);
                }
            }
            return sb.ToString();
        }

        private static string NameAt(string text, int start)
        {
            int end = start;
            while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_'))
                end++;
            return text.Substring(start, end - start);
        }

        private static int MatchingParen(string text, int open)
        {
            int depth = 0;
            bool quoted = false;
            for (int i = open; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') quoted = !quoted;
                else if (!quoted && c == '(') depth++;
                else if (!quoted && c == ')' && --depth == 0) return i;
            }
            throw new ArgumentException("Unbalanced substitution: " + text);
        }

        private string Evaluate(string inner)
        {
            Match m = Regex.Match(inner, "^\\s*where\\s+(?:\"db=([^\"]*)\"\\s+)?\"([^\"]*)\"\\s+(.*)$", RegexOptions.Singleline);
            if (m.Success)
            {
                string db = m.Groups[1].Success ? m.Groups[1].Value : null;
                string clause = Substitute(m.Groups[2].Value);
                PdmRecord found = m_records.FirstOrDefault(r => InDb(r, db) && Matches(r, clause));
                return found == null ? string.Empty : WithCurrent(found, () => Substitute(m.Groups[3].Value));
            }
            string expr = Substitute(inner).Trim();
            if ((m = Regex.Match(expr, "^==\\s*(\\w+)\\((.*)\\)$")).Success)
                return Query(m.Groups[1].Value, m.Groups[2].Value) ? "TRUE" : "FALSE";
            if ((m = Regex.Match(expr, "^=\\s*fieldlen\\(\"(.*)\"\\)$")).Success)
                return FieldDefOf(m.Groups[1].Value).Length.ToString();
            if ((m = Regex.Match(expr, "^=\\s*field\\((.*)\\)$")).Success)
            {
                FieldDef def = FieldDefOf(m.Groups[1].Value);
                return (m_types[TypeOf(def.Name)].IndexOf(def) + 1).ToString();
            }
            if ((m = Regex.Match(expr, "^Keygen(?::|\\s+)(\\w+)=\"([^\"]*)\"\\s*(?:,\\s*(\\S+))?$")).Success)
                return NextKey(m.Groups[1].Value, m.Groups[2].Value, true);
            if (expr.StartsWith("INI:"))
            {
                int colon = expr.LastIndexOf(':');
                return Ini(expr.Substring(4, colon - 4), expr.Substring(colon + 1));
            }
            if (expr.StartsWith("CFGAttributeRaw:"))
                return Cfg(expr.Substring(16));
            if (expr.StartsWith("CFGAttribute:") || expr.StartsWith("CFGAttribute "))
                return Substitute(Cfg(expr.Substring(13).Trim()));
            if (expr == "DBI:StartKey")
                return Ini(m_current.Type, "StartKey");
            if (expr.StartsWith("DTY:"))
                return FieldDefOf(expr.Substring(4)).DataType;
            if (expr == "ETYPE" || expr == "Etype")
                return m_current.Type;
            if (expr.StartsWith("Etype "))
                return TypeOf(expr.Substring(6).Trim());
            if (expr == "___ReturnString")
                return m_returnString;
            return m_current[expr];
        }

        private string Cfg(string name)
        {
            string value;
            return m_cfg.TryGetValue(name, out value) ? value : string.Empty;
        }

        private bool Query(string function, string argument)
        {
            string aimkey = m_current["AIMKEY"];
            string holder;
            switch (function)
            {
                case "isEasy": return Cfg("EasyEdition") == "1";
                case "islocked": return m_locks.ContainsKey(aimkey);
                case "mylock": return m_locks.TryGetValue(aimkey, out holder) && holder == User;
                case "doc0exist": return File.Exists(m_current["DOCNAME0"]);
                case "exist": return File.Exists(argument.Trim()) || Directory.Exists(argument.Trim());
            }
            throw new ArgumentException("Unknown host query: " + function);
        }

        /// <summary>The entity type that holds the field, the current record's first.</summary>
        private string TypeOf(string field)
        {
            if (m_types.ContainsKey(m_current.Type) && m_types[m_current.Type].Any(f => f.Name == field))
                return m_current.Type;
            return m_types.Keys.FirstOrDefault(t => m_types[t].Any(f => f.Name == field)) ?? string.Empty;
        }

        private FieldDef FieldDefOf(string field)
        {
            return m_types[TypeOf(field)].First(f => f.Name == field);
        }
        #endregion

        #region Records
        private bool InDb(PdmRecord rec, string db)
        {
            return string.IsNullOrEmpty(db) || rec.Type == db || Ini(rec.Type, "BaseFolder") == db;
        }

        private bool Matches(PdmRecord rec, string clause)
        {
            int eq = clause.IndexOf('=');
            return eq < 0 || rec[clause.Substring(0, eq).Trim()] == clause.Substring(eq + 1).Trim();
        }

        private T WithCurrent<T>(PdmRecord rec, Func<T> action)
        {
            PdmRecord previous = m_current;
            m_current = rec;
            try { return action(); }
            finally { m_current = previous; }
        }

        internal int CallInBuffer(string buffer, string function, string args)
        {
            return WithCurrent(m_buffers[buffer], () => CallFunction(function, args));
        }

        /// <summary>Runs FN on each record in turn, that record current; PARAM goes with it.</summary>
        private int ForEach(IEnumerable<PdmRecord> records, string function, string param)
        {
            foreach (PdmRecord rec in records.ToList())
                WithCurrent(rec, () => CallFunction(function, param));
            return 0;
        }

        private static string Unquote(string text)
        {
            text = text.Trim();
            return text.Length > 1 && (text[0] == '"' || text[0] == '\'') ? text.Substring(1, text.Length - 2) : text;
        }
        #endregion

        #region Keys
        private bool IsFree(string field, string key)
        {
            return !m_reserved.Contains(field + "=" + key) && !m_records.Any(r => r[field] == key);
        }

        /// <summary>The next free key from start (start itself counts when inclusive), counting its
        /// trailing number up with its width kept; reserved while ___ReserveKeys 1 is in force.</summary>
        private string NextKey(string field, string start, bool inclusive)
        {
            Match m = Regex.Match(start, "^(.*?)(\\d*)$");
            string prefix = m.Groups[1].Value, digits = m.Groups[2].Value;
            long number = digits.Length > 0 ? long.Parse(digits) : 0;
            string key = start;
            while (!inclusive || !IsFree(field, key))
            {
                inclusive = true;
                key = prefix + (++number).ToString().PadLeft(digits.Length, '0');
            }
            if (m_reserveKeys)
                m_reserved.Add(field + "=" + key);
            return key;
        }

        private void GenerateFields(PdmRecord buffer)
        {
            bool preferCurrent = GetVariable("PREFERCURRENTKEY") == "TRUE";
            foreach (string field in Ini(buffer.Type, "KeyFields").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string value = buffer[field];
                buffer[field] = value.Length == 0 ? NextKey(field, Ini(buffer.Type, "StartKey"), true)
                                                  : NextKey(field, value, preferCurrent);
            }
        }
        #endregion

        #region Functions
        /// <summary>Runs a host function, or the attached module's public method of that name.</summary>
        public int CallFunction(string function, string args)
        {
            args = args ?? string.Empty;
            string aimkey = m_current["AIMKEY"];
            string[] words = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            Match m;
            switch (function)
            {
                case "___Environment":
                    int eq = args.IndexOf('=');
                    m_vars[args.Substring(0, eq).Trim()] = Substitute(args.Substring(eq + 1));
                    return 0;
                case "___ReturnString":
                    m_returnString = args;
                    return 0;
                case "___Shell":
                    if (args.StartsWith("read()"))
                    {
                        string prompt = Substitute(args.Substring(6).Trim()).Replace("@(\\n)", "\n");
                        Prompts.Add(prompt);
                        Console.WriteLine("prompt: " + prompt);
                        return 0;
                    }
                    m = Regex.Match(args, "^\\s*shellexecute\\(\\s*open\\s+(.*?)\\s*\\)\\s*$", RegexOptions.IgnoreCase);
                    if (!m.Success)
                        return 1;
                    string file = Substitute(Unquote(m.Groups[1].Value));
                    OpenedFiles.Add(file);
                    Console.WriteLine("open: " + file);
                    return 0;
                case "___Lock":
                    string holder;
                    if (m_locks.TryGetValue(aimkey, out holder) && holder != User)
                        return 2;
                    m_locks[aimkey] = User;
                    return 0;
                case "___UnLock":
                    if (m_locks.TryGetValue(aimkey, out holder) && holder != User)
                        return 1;
                    m_locks.Remove(aimkey);
                    return 0;
                case "OpenNew":
                    m_current = new PdmRecord { Type = m_current.Type };
                    return 0;
                case "___Selection":
                    return Selection(words);
                case "___Map":
                    MapCalls.Add(args);
                    return 0;
                case "___ForRela":
                case "___ForAllRela":
                case "___ForAllRelaH":
                    m = Regex.Match(args, "^(?:db=(\\S+)\\s+)?\"([^\"]*)\"\\s+(\\S+)\\s*(.*)$");
                    string clause = Substitute(m.Groups[2].Value);
                    List<PdmRecord> source = function == "___ForAllRela" ? m_structure : m_records;
                    return ForEach(source.Where(r => InDb(r, m.Groups[1].Value) && Matches(r, clause)), m.Groups[3].Value, m.Groups[4].Value);
                case "___ForTable":
                    m = Regex.Match(args, "^(?:db=(\\S+)\\s+)?\"([^\"]*)\"\\s*(.*)$");
                    return ForEach(m_records.Where(r => InDb(r, m.Groups[1].Value)), m.Groups[2].Value, m.Groups[3].Value);
                case "___RecordBuffer":
                    return RecordBuffer(words[0], words[1], args);
                case "___ReserveKeys":
                    m_reserveKeys = args.Trim() == "1";
                    return 0;
                case "___DeleteTempKey":
                    m = Regex.Match(Substitute(args), "'([^']*)'\\s+'([^']*)'\\s*$");
                    m_reserved.Remove(m.Groups[1].Value + "=" + m.Groups[2].Value);
                    return 0;
                case "___CleanupTempKeys":
                    m_reserved.Clear();
                    return 0;
                case "commonIDENTKeygen":
                    m_vars["VALID_NEW_IDENT"] = NextKey("IDENT", Ini(args.Trim(), "StartKey"), true);
                    return 0;
                case "GenerateFields":
                    GenerateFields(m_buffers[words[1]]);
                    return 0;
                case "CopyDesignKeepStatus":
                    m_returnString = m_current["KEEPSTATUS"];
                    return 0;
                case "IsRelatedDrawingDoc":
                    m_returnString = m_current["RELDRAWING"] == "TRUE" ? "TRUE" : string.Empty;
                    return 0;
                case "___OpenArchiv":
                    m_vars["selitemaimkey"] = ArchiveDialog.Pick(m_current["FOLDER_NAME"],
                        m_records.Where(r => InDb(r, m_current["FOLDER_NAME"]) && Matches(r, m_current["DBWHERE"])).ToList());
                    return 0;
            }
            MethodInfo method = m_module.GetType().GetMethod(function, new[] { typeof(string) });
            if (method == null)
                throw new MissingMethodException(m_module.GetType().Name, function);
            return (int)method.Invoke(m_module, new object[] { Substitute(args) });
        }

        private int Selection(string[] words)
        {
            string list = words[1];
            switch (words[0])
            {
                case "Create": m_lists[list] = new List<PdmRecord>(); return 0;
                case "Destroy": m_lists.Remove(list); return 0;
                case "Enumerate": return ForEach(m_lists[list], words[2], string.Empty);
                case "Add":
                    string option = words.Length > 2 ? words[2] : string.Empty;
                    m_lists[list].AddRange(
                        option == "Mark" ? m_records.Where(r => m_marked.Contains(r["AIMKEY"])) :
                        option == "Filt" ? m_records.Where(r => r.Type == m_current.Type) :
                        option == "Sele" ? m_lists[words[3]] :
                        new List<PdmRecord> { m_current });
                    return 0;
            }
            return 1;
        }

        private int RecordBuffer(string operation, string name, string args)
        {
            switch (operation)
            {
                case "create":
                    m_buffers[name] = new PdmRecord();
                    return 0;
                case "load":
                    PdmRecord buffer = m_buffers[name];
                    buffer.Type = m_current.Type;
                    foreach (KeyValuePair<string, string> field in m_current.Fields)
                        buffer[field.Key] = field.Value;
                    return 0;
                case "set":
                    string assignment = Unquote(args.Substring(4 + name.Length));
                    int eq = assignment.IndexOf('=');
                    string fieldName = assignment.Substring(0, eq);
                    if (fieldName == "ENTITY_TYPE")
                        m_buffers[name].Type = assignment.Substring(eq + 1);
                    m_buffers[name][fieldName] = assignment.Substring(eq + 1);
                    return 0;
                case "call":
                    Match m = Regex.Match(args, "^call\\s+\\S+\\s+(\\S+)\\s*(.*)$");
                    return CallInBuffer(name, m.Groups[1].Value, m.Groups[2].Value);
                case "destroy":
                    m_buffers.Remove(name);
                    return 0;
            }
            return 1;
        }
        #endregion
    }

    /// <summary>The host's modal record selection: a list of the folder's records.</summary>
    internal static class ArchiveDialog
    {
        public static string Pick(string folder, List<PdmRecord> records)
        {
            using (Form form = new Form())
            {
                ListBox list = new ListBox { Dock = DockStyle.Fill, Name = "records" };
                foreach (PdmRecord rec in records)
                    list.Items.Add(rec["IDENT"] + "  " + rec["TITLE"]);
                Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK, Name = "ok" };
                Button cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
                form.Text = folder;
                form.Controls.Add(list);
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                list.DoubleClick += delegate { form.DialogResult = DialogResult.OK; };
                if (form.ShowDialog() != DialogResult.OK || list.SelectedIndex < 0)
                    return string.Empty;
                return records[list.SelectedIndex]["AIMKEY"];
            }
        }
    }
}
