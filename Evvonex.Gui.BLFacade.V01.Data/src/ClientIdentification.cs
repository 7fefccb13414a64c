using System;
using Evvonex.Gui.BLFacade;


namespace Evvonex.Gui.BLFacade.V01.Data
{
    /// <summary>
    /// Main client data (historically also called personal data, but this includes for example the client ID).
    /// </summary>
    public class ClientIdentification : IClientIdentification
    {
        /// <summary>
        /// the given ID of this client. Semantically, the ID is at most too constrainted for general use. Try to use the
        /// Guid insomuch as possible. The ID should rarely be displayed, therefore it does not matter whether it is really unique, 
        /// but please consider to enforce it for safety of operation.
        /// </summary>
        public string Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// Defaults to DateTime.MinValue until it is assigned.
        /// </summary>
        public DateTime Birthday { get; set; }

    }
}
