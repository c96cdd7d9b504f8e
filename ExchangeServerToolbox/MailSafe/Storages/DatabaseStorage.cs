/*
 * Keeps archived mails as rows of the MailObject table and finds them with SQL through Npgsql.
 * Every method opens its own connection through Open, which maps the table and creates its indices
 * the first time it runs in the process. Store signs the mail's bytes and inserts the row,
 * returning MailObject/ followed by what Insert gives back; Search builds BackupPath the same way
 * from the row's Id. GetMail and IsMailinStore look a mail up by message ID within cDateTolerance
 * of its received time.
 */
using System;
using System.Collections.Generic;
using Cysaren.ExchangeServerToolbox.Interfaces;
using Cysaren.ExchangeServerToolbox.MailSafe.DatabaseLibrary;
using Cysaren.ExchangeServerToolbox.MailSafe.SignatorLibrary;
using Cysaren.ExchangeServerToolbox.MailSafe.Storages.Classes;
using Npgsql;

namespace Cysaren.ExchangeServerToolbox.MailSafe.Storages
{
    /// <summary>
    /// The archive as rows of the table MailObject in the archive database.
    /// </summary>
    public class DatabaseStorage : Storage
    {
        private static bool m_Mapped;

        /// <summary>
        /// An open connection; the first one of the process creates the table and its indices.
        /// </summary>
        private static NpgsqlConnection Open()
        {
            // After the first call m_Mapped is set, and the mapping and index creation are
            // skipped.
            if (!m_Mapped)
            {
                DatabaseMapper.AddMappingObject(new MailObject(), true);
                DatabaseMapper.CreateIndices(typeof(MailObject).Name);
                m_Mapped = true;
            }
            return DatabaseMapper.OpenConnection();
        }

        public override string Store(IESTMailMessage pMsg)
        {
            MailObject mail = new MailObject
            {
                MessageId = pMsg.MessageID,
                ReceiveDate = pMsg.ReceivedTime,
                Sender = pMsg.Sender,
                Recipients = pMsg.SMTPRecipients.ToString(";"),
                Subject = pMsg.Subject,
                Data = pMsg.ContentReaderStream.ToArray()
            };
            // The data is signed before the insert, so the row carries both the data and its
            // signature.
            mail.Signature = Signator.Sign(mail.Data);
            using (NpgsqlConnection connection = Open())
                return typeof(MailObject).Name + "/" + DatabaseMapper.Insert(connection, mail);
        }

        public override bool IsMailinStore(string pMessageId, DateTime pReceivedTime)
        {
            // Fetches the mail's data only to test whether a matching row exists.
            return GetMail(pMessageId, pReceivedTime) != null;
        }

        public override byte[] GetMail(string pMessageId, DateTime pReceivedTime)
        {
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = new NpgsqlCommand("SELECT \"Data\" FROM \"MailObject\" WHERE \"MessageId\" = @id AND \"ReceiveDate\" BETWEEN @from AND @to LIMIT 1", connection))
            {
                command.Parameters.AddWithValue("id", pMessageId);
                // The window reaches cDateTolerance on both sides, and BETWEEN includes both ends.
                command.Parameters.AddWithValue("from", pReceivedTime - cDateTolerance);
                command.Parameters.AddWithValue("to", pReceivedTime + cDateTolerance);
                // ExecuteScalar gives null when no row matches, so a mail that is not stored
                // yields null.
                return command.ExecuteScalar() as byte[];
            }
        }

        public override List<MailSearchResult> Search(SearchObjectList pSearch, int pMaxResults)
        {
            List<MailSearchResult> results = new List<MailSearchResult>();
            using (NpgsqlConnection connection = Open())
            using (NpgsqlCommand command = new NpgsqlCommand())
            {
                // Starting from TRUE lets every condition append AND ...; an empty list matches
                // all mails.
                string where = "TRUE";
                for (int i = 0; i < pSearch.Count; i++)
                {
                    // Parameter names follow the condition's index (@p0, @p1 and so on), so they
                    // never collide.
                    string parameter = "@p" + i;
                    switch (pSearch[i].Field)
                    {
                        case SearchField.ReceivedFrom:
                            where += " AND \"ReceiveDate\" >= " + parameter;
                            command.Parameters.AddWithValue(parameter, (DateTime)pSearch[i].SearchValue);
                            // continue skips the ILIKE suffix that the text fields below share.
                            continue;
                        case SearchField.ReceivedTo:
                            where += " AND \"ReceiveDate\" < " + parameter;
                            command.Parameters.AddWithValue(parameter, (DateTime)pSearch[i].SearchValue);
                            continue;
                        case SearchField.Sender:
                            where += " AND \"Sender\"";
                            break;
                        case SearchField.Recipient:
                            where += " AND \"Recipients\"";
                            break;
                        // Any other field is treated as Subject.
                        default:
                            where += " AND \"Subject\"";
                            break;
                    }
                    where += " ILIKE '%' || " + parameter + " || '%'";
                    command.Parameters.AddWithValue(parameter, pSearch[i].SearchValue.ToString());
                }
                command.Connection = connection;
                // Rows come newest first, and at most pMaxResults of them.
                command.CommandText = "SELECT \"Id\", \"MessageId\", \"ReceiveDate\", \"Sender\", \"Recipients\", \"Subject\" FROM \"MailObject\" WHERE " + where + " ORDER BY \"ReceiveDate\" DESC LIMIT @max";
                command.Parameters.AddWithValue("max", pMaxResults);
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // BackupPath is built the same way as Store's return value, and as string
                        // yields null for NULL columns.
                        results.Add(new MailSearchResult
                        {
                            BackupPath = typeof(MailObject).Name + "/" + reader.GetInt32(0),
                            MessageId = reader[1] as string,
                            ReceiveDate = reader.GetDateTime(2),
                            Sender = reader[3] as string,
                            Recipients = reader[4] as string,
                            Subject = reader[5] as string
                        });
                    }
                }
            }
            return results;
        }
    }
}
