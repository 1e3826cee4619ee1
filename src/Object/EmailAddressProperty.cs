/*
 * Maps one e-mail row, tied to its entity by EntityId, onto the EmailAddress shape.
 */
using System;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>
    /// One e-mail address of an entity (EntityId), as read from the database.
    /// </summary>
    public class EmailAddressProperty
    {
        public Guid EntityId { get; set; }
        public string Value { get; set; }
        public string ValueCategory { get; set; }
        public string ValueAdditionalCategory { get; set; }
        public bool IsPreferred { get; set; }

        /// <summary>
        /// Renames Value, ValueCategory and ValueAdditionalCategory to Address, Category and
        /// AdditionalCategory and drops EntityId; each call builds a new object.
        /// </summary>
        public EmailAddress ToEmailAddress()
        {
            return new EmailAddress
            {
                Address = Value,
                Category = ValueCategory,
                AdditionalCategory = ValueAdditionalCategory,
                IsPreferred = IsPreferred
            };
        }
    }
}
