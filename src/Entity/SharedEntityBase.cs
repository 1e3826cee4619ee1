/*
 * Ties SharedEntity to EntityDao<SharedEntity>, the source of the Load, LoadAll, Insert and Delete
 * calls SharedEntityOps makes.
 */
using System;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster;

namespace PELDEBEX.ServerCluster.Entity {
  [Serializable]
  public class SharedEntityBase : EntityDao<SharedEntity> {
  }
}
