// Stand-in for LumiSoft.Net's MIME entity: a body and the entity's Content-ID, over MimeKit.
using System.Collections.ObjectModel;

namespace LumiSoft.Net.MIME
{
    public class MIME_Entity
    {
        private MIME_b m_Body;

        public MIME_Entity()
        {
        }

        internal MIME_Entity(MimeKit.MimeEntity pEntity)
        {
            m_Body = MIME_b.FromMime(pEntity);
        }

        /// <summary>
        /// The body; its type decides the entity's Content-Type.
        /// </summary>
        public virtual MIME_b Body
        {
            get { return m_Body; }
            set { m_Body = value; }
        }

        /// <summary>
        /// The Content-ID without its angle brackets, or null.
        /// </summary>
        public string ContentID
        {
            get { return Body == null ? null : Body.Entity.ContentId; }
        }
    }

    public class MIME_EntityCollection : Collection<MIME_Entity>
    {
    }
}
