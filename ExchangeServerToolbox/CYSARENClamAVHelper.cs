using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Cysaren.ExchangeServerToolbox
{
    /// <summary>
    /// The product's ClamAV: clamd at CYSARENClamAVServer:CYSARENClamAVPort.
    /// </summary>
    public partial class CYSARENClamAVHelper
    {
        private static CYSARENClamAVHelper m_Instance;

        public static CYSARENClamAVHelper Instance
        {
            get { return m_Instance ?? (m_Instance = new CYSARENClamAVHelper()); }
        }

        /// <summary>
        /// Scans pData (from its position) with clamd; the name of the virus found, or null.
        /// IOException when clamd reports an error.
        /// </summary>
        public string Scan(Stream pData)
        {
            using (TcpClient client = new TcpClient(Settings.Default.CYSARENClamAVServer, Settings.Default.CYSARENClamAVPort))
            using (NetworkStream stream = client.GetStream())
            {
                byte[] command = Encoding.ASCII.GetBytes("zINSTREAM\0");
                stream.Write(command, 0, command.Length);
                byte[] chunk = new byte[65536];
                int read;
                do
                {
                    read = pData.Read(chunk, 0, chunk.Length);
                    stream.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(read)), 0, 4);
                    stream.Write(chunk, 0, read);
                }
                while (read > 0);
                string answer = new StreamReader(stream, Encoding.ASCII).ReadToEnd().TrimEnd('\0');
                // "stream: OK", "stream: <name> FOUND" or "<text> ERROR"
                if (answer.EndsWith(" FOUND", StringComparison.Ordinal))
                    return answer.Substring(answer.IndexOf(": ", StringComparison.Ordinal) + 2, answer.Length - answer.IndexOf(": ", StringComparison.Ordinal) - 8);
                if (!answer.EndsWith(" OK", StringComparison.Ordinal))
                    throw new IOException("clamd: " + answer);
                return null;
            }
        }
    }
}
