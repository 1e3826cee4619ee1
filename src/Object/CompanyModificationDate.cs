using System;

namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>
    /// One company id with its last modification time.
    /// </summary>
    public class CompanyModificationDate
    {
        public Guid Id { get; set; }
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// The company's id: the Id column, under the name the callers read.
        /// </summary>
        public Guid CompanyId
        {
            // Reads and writes the same storage as Id, so setting either changes both.
            get { return Id; }
            set { Id = value; }
        }
    }
}
