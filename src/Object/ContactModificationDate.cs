using System;

namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>
    /// One contact id with its last modification time.
    /// </summary>
    public class ContactModificationDate
    {
        public Guid Id { get; set; }
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// The contact's id: the Id column, under the name the callers read.
        /// </summary>
        public Guid ContactId
        {
            // Reads and writes the same storage as Id, so setting either changes both.
            get { return Id; }
            set { Id = value; }
        }
    }
}
