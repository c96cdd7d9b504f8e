using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Cysaren.TemplateEngine
{
    /// <summary>
    /// The variables a template may use, written %Name% in its text, each with its value.
    /// </summary>
    public class TemplateVariableContext
    {
        private static readonly Regex Variable = new Regex("%([A-Za-z]+)%");
        private readonly Dictionary<string, string> m_Variables = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The variables' names with their values.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> Variables
        {
            get { return m_Variables; }
        }

        public void Add(string pName, string pValue)
        {
            m_Variables[pName] = pValue;
        }

        /// <summary>
        /// pTemplate with each known variable replaced by its value; unknown ones stay as written.
        /// </summary>
        public string Apply(string pTemplate)
        {
            return Variable.Replace(pTemplate, m => m_Variables.TryGetValue(m.Groups[1].Value, out string value) ? value : m.Value);
        }

        /// <summary>
        /// The part of pTemplate before its first variable: the same for every value.
        /// </summary>
        public static string FixedPart(string pTemplate)
        {
            Match first = Variable.Match(pTemplate);
            return first.Success ? pTemplate.Substring(0, first.Index) : pTemplate;
        }
    }
}
