/*
 * Checks the header rows that tie local contact and project ids to external Clipad and Google
 * contact ids. Each test stores headers through SaveOrUpdate, reads them back by id, by external
 * id or per user, resets their sync time and then removes them with Delete and MarkAsDeleted.
 * Clipad headers are scoped by user, and Google headers by user and mail account. The tests check
 * that operations in one scope leave the other scopes alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Object.Utils;
using Xunit;

namespace PELDEBEX.ServerCluster.Tests
{
    public class HeaderTests : TestDatabase
    {
        /// <summary>
        /// Fixed timestamp that the tests expect to read back unchanged.
        /// </summary>
        private static readonly DateTime Synced = new DateTime(2020, 5, 1, 12, 30, 0);
        /// <summary>
        /// ResetLastSync is expected to set LastSync to this floor value instead of clearing it.
        /// </summary>
        private static readonly DateTime SqlMinimum = new DateTime(1753, 1, 1);

        [Fact]
        public void ClipadContactHeaders()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid(), third = Guid.NewGuid();
            ClipadContactHeaderOps.SaveOrUpdate(access, new ClipadContactHeaderLong { Id = first, UserId = userId, ClipadId = "c1", LastSync = Synced });
            // This uses the same Id as the line above, so SaveOrUpdate must update that row in
            // place: the load below returns c1b, and the list holds three headers, not four.
            ClipadContactHeaderOps.SaveOrUpdate(access, new ClipadContactHeaderLong { Id = first, UserId = userId, ClipadId = "c1b", LastSync = Synced });
            ClipadContactHeaderOps.SaveOrUpdate(access, new ClipadContactHeaderLong { Id = second, UserId = userId, ClipadId = "c2", LastSync = Synced });
            ClipadContactHeaderOps.SaveOrUpdate(access, new ClipadContactHeaderLong { Id = third, UserId = userId, ClipadId = "c3", LastSync = Synced });

            // Only Id and UserId are set on this probe, and Load finds the header by that pair.
            ClipadContactHeaderLong loaded = ClipadContactHeaderOps.Load(access, new ClipadContactHeaderLong { Id = first, UserId = userId });
            Assert.Equal("c1b", loaded.ClipadId);
            Assert.Equal(Synced, loaded.LastSync);
            IList<ClipadContactHeaderLong> all = ClipadContactHeaderOps.LoadAll(access, userId);
            Assert.Equal(new[] { "c1b", "c2", "c3" }, all.Select(h => h.ClipadId).OrderBy(c => c));
            Assert.All(all, h => Assert.Equal(userId, h.UserId));
            // LoadContactId and LoadClipadContactId map in opposite directions between the Clipad
            // id and the local Id within one user.
            Assert.Equal(second, ClipadContactHeaderOps.LoadContactId(access, userId, "c2"));
            Assert.Equal("c2", ClipadContactHeaderOps.LoadClipadContactId(access, userId, second));

            ClipadContactHeaderOps.ResetLastSync(access, userId);
            Assert.All(ClipadContactHeaderOps.LoadAll(access, userId), h => Assert.Equal(SqlMinimum, h.LastSync));

            // The first Delete matches on ClipadId and the second on Id. The third header is only
            // flagged by MarkAsDeleted, and LoadAll is expected to leave flagged headers out, so
            // nothing remains.
            ClipadContactHeaderOps.Delete(access, new ClipadContactHeaderLong { UserId = userId, ClipadId = "c2" });
            ClipadContactHeaderOps.Delete(access, new ClipadContactHeaderLong { UserId = userId, Id = first });
            ClipadContactHeaderOps.MarkAsDeleted(access, new ClipadContactHeaderLong { Id = third });
            Assert.Empty(ClipadContactHeaderOps.LoadAll(access, userId));
        }

        [Fact]
        public void ClipadContactHeadersOfAnotherUserStayApart()
        {
            Guid otherUser = Guid.NewGuid(), contact = Guid.NewGuid();
            // The same local Id is stored for two users, so a header is keyed by Id together with
            // UserId, and both rows coexist.
            ClipadContactHeaderOps.SaveOrUpdate(access, new ClipadContactHeaderLong { Id = contact, UserId = otherUser, ClipadId = "c1", LastSync = Synced });
            ClipadContactHeaderOps.SaveOrUpdate(access, new ClipadContactHeaderLong { Id = contact, UserId = userId, ClipadId = "mine", LastSync = Synced });

            Assert.Equal("mine", ClipadContactHeaderOps.Load(access, new ClipadContactHeaderLong { Id = contact, UserId = userId }).ClipadId);
            // c1 belongs only to the other user, so the lookup within userId finds nothing and
            // returns Guid.Empty.
            Assert.Equal(Guid.Empty, ClipadContactHeaderOps.LoadContactId(access, userId, "c1"));
            Assert.Equal("mine", ClipadContactHeaderOps.LoadClipadContactId(access, userId, contact));
            ClipadContactHeaderOps.ResetLastSync(access, userId);
            // None of these three deletes may touch the other user's row: c1 is not userId's, and
            // a header that names only UserId, with no Id or ClipadId, is expected to delete
            // nothing.
            ClipadContactHeaderOps.Delete(access, new ClipadContactHeaderLong { UserId = userId, ClipadId = "c1" });
            ClipadContactHeaderOps.Delete(access, new ClipadContactHeaderLong { UserId = userId, Id = contact });
            ClipadContactHeaderOps.Delete(access, new ClipadContactHeaderLong { UserId = otherUser });

            Assert.Empty(ClipadContactHeaderOps.LoadAll(access, userId));
            // The other user's header also survives ResetLastSync for userId and keeps its
            // original LastSync.
            ClipadContactHeaderLong kept = Assert.Single(ClipadContactHeaderOps.LoadAll(access, otherUser));
            Assert.Equal("c1", kept.ClipadId);
            Assert.Equal(Synced, kept.LastSync);
        }

        [Fact]
        public void ClipadProjectHeaders()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid(), third = Guid.NewGuid();
            ClipadProjectHeaderOps.SaveOrUpdate(access, new ClipadProjectHeaderLong { Id = first, UserId = userId, ClipadId = "p1", LastSync = Synced });
            ClipadProjectHeaderOps.SaveOrUpdate(access, new ClipadProjectHeaderLong { Id = first, UserId = userId, ClipadId = "p1b", LastSync = Synced });
            ClipadProjectHeaderOps.SaveOrUpdate(access, new ClipadProjectHeaderLong { Id = second, UserId = userId, ClipadId = "p2", LastSync = Synced });
            ClipadProjectHeaderOps.SaveOrUpdate(access, new ClipadProjectHeaderLong { Id = third, UserId = userId, ClipadId = "p3", LastSync = Synced });
            // The other user reuses Id first and ClipadId p2, which must not change userId's p1b
            // or p2 headers.
            ClipadProjectHeaderOps.SaveOrUpdate(access, new ClipadProjectHeaderLong { Id = first, UserId = otherUserId, ClipadId = "p2", LastSync = Synced });
            ClipadProjectHeaderOps.SaveOrUpdate(access, new ClipadProjectHeaderLong { Id = third, UserId = otherUserId, ClipadId = "p3", LastSync = Synced });

            ClipadProjectHeaderLong loaded = ClipadProjectHeaderOps.Load(access, new ClipadProjectHeaderLong { Id = first, UserId = userId });
            Assert.Equal("p1b", loaded.ClipadId);
            Assert.Equal(Synced, loaded.LastSync);
            // Reading the raw entity by the header Id yields that same value as ProjectId.
            Assert.Equal(first, ClipadProjectHeader.Read(access, first).ProjectId);
            IList<ClipadProjectHeaderLong> all = ClipadProjectHeaderOps.LoadAll(access, userId);
            Assert.Equal(new[] { "p1b", "p2", "p3" }, all.Select(h => h.ClipadId).OrderBy(c => c));
            Assert.All(all, h => Assert.Equal(userId, h.UserId));

            ClipadProjectHeaderOps.ResetLastSync(access, userId);
            Assert.All(ClipadProjectHeaderOps.LoadAll(access, userId), h => Assert.Equal(SqlMinimum, h.LastSync));

            ClipadProjectHeaderOps.Delete(access, new ClipadProjectHeaderLong { UserId = userId, ClipadId = "p2" });
            ClipadProjectHeaderOps.Delete(access, new ClipadProjectHeaderLong { UserId = userId, Id = first });
            ClipadProjectHeaderOps.Delete(access, new ClipadProjectHeaderLong { UserId = userId });
            ClipadProjectHeaderOps.MarkAsDeleted(access, new ClipadProjectHeaderLong { Id = third });
            Assert.Empty(ClipadProjectHeaderOps.LoadAll(access, userId));
            // ClipadProjectHeader.LoadAll applies no user filter, and exactly one row is expected
            // to be left across both users after the deletes and the flag.
            Assert.Single(ClipadProjectHeader.LoadAll(access));
        }

        [Fact]
        public void GoogleContactHeaders()
        {
            const string account = "me@gmail.com", otherAccount = "work@gmail.com";
            Guid first = Guid.NewGuid(), second = Guid.NewGuid(), third = Guid.NewGuid();
            // Google headers are scoped by Id, UserId and EmailAddress, which holds the account,
            // so Load and LoadAll below always pass the account.
            GoogleContactHeaderOps.SaveOrUpdate(access, new GoogleContactHeaderLong { Id = first, UserId = userId, EmailAddress = account, GoogleId = "g1", LastSync = Synced });
            GoogleContactHeaderOps.SaveOrUpdate(access, new GoogleContactHeaderLong { Id = first, UserId = userId, EmailAddress = account, GoogleId = "g1b", LastSync = Synced });
            GoogleContactHeaderOps.SaveOrUpdate(access, new GoogleContactHeaderLong { Id = second, UserId = userId, EmailAddress = account, GoogleId = "g2", LastSync = Synced });
            GoogleContactHeaderOps.SaveOrUpdate(access, new GoogleContactHeaderLong { Id = third, UserId = userId, EmailAddress = account, GoogleId = "g3", LastSync = Synced });
            // This reuses Id second under the other account, so it becomes a separate row that the
            // account-scoped list below leaves out.
            GoogleContactHeaderOps.SaveOrUpdate(access, new GoogleContactHeaderLong { Id = second, UserId = userId, EmailAddress = otherAccount, GoogleId = "g2", LastSync = Synced });
            // The contact's addresses are written straight into the child table, linked by
            // Header_Id and UserId, and LoadAll collects them into each header's EmailAddresses.
            foreach (var (header, email) in new[] { (first, "ada@example.com"), (first, "ada@work.com"), (second, "alan@example.com") })
                access.ExecuteCommand("INSERT INTO GoogleContactHeaderEmailAddress (Header_Id, UserId, EmailAddress) VALUES (@h, @u, @e)",
                    new Database.Parameters { { "h", header }, { "u", userId }, { "e", email } });

            GoogleContactHeaderLong loaded = GoogleContactHeaderOps.Load(access, new GoogleContactHeaderLong { Id = first, UserId = userId, EmailAddress = account });
            Assert.Equal("g1b", loaded.GoogleId);
            Assert.Equal(Synced, loaded.LastSync);
            IList<GoogleContactHeaderLong> all = GoogleContactHeaderOps.LoadAll(access, userId, account);
            Assert.Equal(new[] { "g1b", "g2", "g3" }, all.Select(h => h.GoogleId).OrderBy(g => g));
            Assert.All(all, h => Assert.Equal(userId, h.UserId));
            Assert.Equal(new[] { "ada@example.com", "ada@work.com" }, all.Single(h => h.Id == first).EmailAddresses.OrderBy(e => e));
            Assert.Equal(new[] { "alan@example.com" }, all.Single(h => h.Id == second).EmailAddresses);
            // A header with no address rows gets an empty collection, not null.
            Assert.Empty(all.Single(h => h.Id == third).EmailAddresses);

            // The reset is limited to the given account, so the other account's header keeps
            // Synced.
            GoogleContactHeaderOps.ResetLastSync(access, userId, account);
            Assert.All(GoogleContactHeaderOps.LoadAll(access, userId, account), h => Assert.Equal(SqlMinimum, h.LastSync));
            Assert.Equal(Synced, GoogleContactHeaderOps.LoadAll(access, userId, otherAccount).Single().LastSync);

            // Unlike the Clipad headers, a flagged Google header is still returned by Load and
            // LoadAll with IsDeleted set, as the final list containing third shows.
            GoogleContactHeaderOps.MarkAsDeleted(access, new GoogleContactHeaderLong { Id = third, UserId = userId });
            Assert.True(GoogleContactHeaderOps.Load(access, new GoogleContactHeaderLong { Id = third, UserId = userId, EmailAddress = account }).IsDeleted);
            // Deleting by GoogleId g2 within one account leaves the same GoogleId under the other
            // account. The account-only delete below, with no Id or GoogleId, removes nothing.
            GoogleContactHeaderOps.Delete(access, new GoogleContactHeaderLong { UserId = userId, EmailAddress = account, GoogleId = "g2" });
            GoogleContactHeaderOps.Delete(access, new GoogleContactHeaderLong { UserId = userId, EmailAddress = account, Id = first });
            GoogleContactHeaderOps.Delete(access, new GoogleContactHeaderLong { UserId = userId, EmailAddress = otherAccount });
            Assert.Equal(new[] { third }, GoogleContactHeaderOps.LoadAll(access, userId, account).Select(h => h.Id));
            Assert.Single(GoogleContactHeaderOps.LoadAll(access, userId, otherAccount));
        }
    }
}
