/*
 * Carries one company as the company queries hand it back: its identity, owner and disabled state,
 * web and social handles, one postal address spread over flat columns, and an optional list of
 * e-mail addresses. CompanyId is only another name for Id, so setting either one changes both.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Object
{
    public class CompanyOwner
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsDisabled { get; set; }
        public string Website { get; set; }
        public bool IsPurchased { get; set; }
        public int Priority { get; set; }
        public DateTime? LastActivityTime { get; set; }
        public Guid OwnerId { get; set; }
        /// <summary>
        /// Null unless another company is tied to this one by a Link relation; the tests expect it
        /// to hold that other company's id.
        /// </summary>
        public Guid? CompanySystemId { get; set; }
        public string Skype { get; set; }
        public string Facebook { get; set; }
        public string Twitter { get; set; }
        public string LinkedIn { get; set; }
        /// <summary>
        /// A single address, which the tests expect to be the one flagged default, while
        /// EmailAddresses can carry the full set.
        /// </summary>
        public string Email { get; set; }
        public Guid? PostAddressId { get; set; }
        public string FullAddress { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string Street3 { get; set; }
        public string Street4 { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string Label { get; set; }
        public bool? IsDefault { get; set; }
        public IList<EmailAddress> EmailAddresses { get; set; }

        /// <summary>
        /// The company's id: the Id column, under the name the callers read.
        /// </summary>
        public Guid CompanyId
        {
            get { return Id; }
            set { Id = value; }
        }
    }
}
