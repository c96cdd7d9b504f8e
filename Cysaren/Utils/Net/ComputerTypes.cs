using System;

namespace Cysaren.Utils.Net
{
    /// <summary>
    /// The kinds of computer of the network that a list shows.
    /// </summary>
    [Flags]
    public enum ComputerTypes
    {
        /// <summary>Workstations: computers that run no server edition.</summary>
        ClientComputer = 1,

        /// <summary>Computers that run a server edition.</summary>
        Server = 2,

        WorkstationOrServer = ClientComputer | Server
    }
}
