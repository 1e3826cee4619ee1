using System;

namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>
    /// A participant (contact, company, ...) of a project.
    /// ParticipantType and ParticipantId are the columns the queries give; they read and write ParticipantEntity.
    /// </summary>
    public class ProjectParticipant
    {
        public Guid ProjectId { get; set; }
        public Guid OwnerId { get; set; }
        public Entity ParticipantEntity { get; set; }

        public EntityType ParticipantType
        {
            // While no entity is set this returns Contact, the zero value, and does not create
            // one.
            get { return ParticipantEntity == null ? default(EntityType) : ParticipantEntity.EntityType; }
            set { Participant().EntityType = value; }
        }

        public Guid ParticipantId
        {
            get { return ParticipantEntity == null ? Guid.Empty : ParticipantEntity.Id; }
            set { Participant().Id = value; }
        }

        /// <summary>
        /// Creates the entity on first write, so ParticipantType and ParticipantId can be assigned
        /// in either order. Each write keeps the value the other one set.
        /// </summary>
        private Entity Participant()
        {
            if (ParticipantEntity == null)
                ParticipantEntity = new Entity();
            return ParticipantEntity;
        }
    }
}
