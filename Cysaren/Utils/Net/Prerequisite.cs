using System.Collections.Generic;
using System.Linq;
using ClientComputers;

namespace Cysaren.Utils.Net
{
    /// <summary>
    /// What a computer must have before a setup runs on it: a key (and value) of its HKLM registry,
    /// or, for a prerequisite made without one, any one of the prerequisites added to it.
    /// </summary>
    public class Prerequisite
    {
        private readonly List<Prerequisite> m_Alternatives = new List<Prerequisite>();
        private readonly string m_Name, m_Key, m_ValueName, m_Value;

        public Prerequisite()
        {
        }

        public Prerequisite(string pName, string pKey)
            : this(pName, pKey, null, null)
        {
        }

        public Prerequisite(string pName, string pKey, string pValueName, string pValue)
        {
            m_Name = pName;
            m_Key = pKey;
            m_ValueName = pValueName;
            m_Value = pValue;
        }

        /// <summary>
        /// The product's name; for alternatives, theirs joined with " or ".
        /// </summary>
        public string Name
        {
            get { return m_Key != null ? m_Name : string.Join(" or ", m_Alternatives.Select(p => p.Name)); }
        }

        public void AddPrerequisite(Prerequisite pPrerequisite)
        {
            m_Alternatives.Add(pPrerequisite);
        }

        /// <summary>
        /// Whether pComputer meets it (alternatives: one of them; none added: met).
        /// </summary>
        public bool IsMet(ClientComputer pComputer)
        {
            if (m_Key == null)
                return m_Alternatives.Count == 0 || m_Alternatives.Any(p => p.IsMet(pComputer));
            if (m_ValueName == null)
                return pComputer.KeyExists(m_Key);
            return string.Equals(pComputer.GetValue(m_Key, m_ValueName), m_Value, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
