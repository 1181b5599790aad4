/*
 * Keeps an in-memory map of the community groups the account service returns for one user id,
 * keyed by group id, and refreshes it as a repeating job. Each run pages through the service 100
 * groups at a time and merges every returned group into the map. It raises GroupsUpdated when at
 * least one page arrived. Lookups by id read the same concurrent map, so they can run while a
 * refresh is adding entries. Nothing is loaded while the authentication manager reports that the
 * user must sign in again.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Lorvinix.AccountServices.V1.Client;
using Lorvinix.AccountServices.V1.Client.Dtos.Groups;
using Libronix.Utility;
using Libronix.Utility.IfNotNull;
using Libronix.Utility.Logging;
using Lorvinix.Mobile.Lifecycle;

namespace Lorvinix.Mobile.Accounts
{
    public class CommunityGroupsManager : LimitedInactivityRepeatingJob
    {
        private readonly int m_userId;
        private readonly AccountServicesClient m_accountServicesClient;
        private readonly AuthenticationManager m_authenticationManager;
        /// <summary>
        /// Written by LoadGroups and read by GetNameForGroupId, possibly on different threads.
        /// Entries are added or replaced by id, and this class never removes one.
        /// </summary>
        private readonly ConcurrentDictionary<int, GroupDto> m_groupsDictionary;
        
        /// <summary>
        /// Page size requested from the service on each GetGroups call.
        /// </summary>
        private const int c_groupLimit = 100;
        private static readonly Logger Log = LogManager.GetLogger(nameof(CommunityGroupsManager));

        public CommunityGroupsManager(int userId, AccountServicesClient accountServicesClient, AuthenticationManager authenticationManager, IApplicationLifecycle applicationLifecycle) :
            base(TimeSpan.FromMinutes(5), applicationLifecycle)
        {
            // userId is stored as given; only the two service objects are null-checked.
            m_accountServicesClient = accountServicesClient ?? throw new ArgumentNullException("accountServicesClient");
            m_authenticationManager = authenticationManager ?? throw new ArgumentNullException("authenticationManager");

            m_groupsDictionary = new ConcurrentDictionary<int, GroupDto>();
            m_userId = userId;
        }

        public event EventHandler GroupsUpdated;

        protected override async Task RunCore(CancellationToken token)
        {
            // Subscribers are told only that LoadGroups fetched at least one page, not whether any
            // group actually changed.
            if (await LoadGroups())
            {
                GroupsUpdated.Raise(this);
            }
        }

        public string GetNameForGroupId(int groupId)
        {
            // An id that has not been loaded gives a null GroupDto from GetValueOrDefault, and
            // IfNotNull then skips reading Name.
            return m_groupsDictionary.GetValueOrDefault(groupId).IfNotNull(x => x.Name);
        }

        /// <summary>
        /// Returns whether changes occurred
        /// </summary>
        private async Task<bool> LoadGroups()
        {
            if (m_authenticationManager.NeedsAuthentication)
            {
                Log.Info("Not updating groups, user needs to reauthenticate.");
                return false;
            }

            bool groupsUpdated = false;
            bool hasMore = true;
            bool hasError = false;
            int startIndex = 0;

            while (hasMore && !hasError)
            {
                Log.Debug("Loading groups starting at {0}", startIndex);

                // Each page request runs on the thread pool, and the await resumes the loop once
                // that page, or null, is back.
                var groups = await Task.Run(() => GetGroupsForUser(m_userId, startIndex, m_accountServicesClient));
                if (groups != null)
                {
                    foreach (var group in groups.Groups)
                    {
                        // Groups without an id can't be keyed, so they are dropped.
                        if (group.GroupId.HasValue)
                        {
                            m_groupsDictionary[group.GroupId.Value] = group;
                        }
                    }

                    // Worked paging with 250 groups: pages start at 0, 100 and 200, and the last
                    // one has Count 50, so 200 + 50 < 250 is false and the loop ends. The next
                    // start index comes from the returned Count, not from c_groupLimit.
                    hasMore = (groups.Start.Value + groups.Count.Value) < groups.Total.Value;
                    startIndex += groups.Count.Value;

                    Log.Debug("Loaded groups, current {0}, total {1}, has more {2}",
                        m_groupsDictionary.Count, groups.Total.Value, hasMore);
                    
                    // Set for each successful page, so a later failing page still leaves the
                    // result true and keeps the groups already merged.
                    groupsUpdated = true;
                }
                else
                {
                    Log.Warn("Failed to load groups");
                    // A failed page ends this run, and the next run starts again from index 0.
                    hasError = true;
                }
            }
            
            return groupsUpdated;
        }

        private static async Task<GroupCollectionDto> GetGroupsForUser(int userId, int start, AccountServicesClient accountServicesClient)
        {
            // Stays null when the response has no OK body or a WebServiceException was caught, and
            // the caller treats null as a failed page. Other exception types are not caught here.
            GroupCollectionDto groups = null;
            try
            {
                var getGroupsResponse = await Task.Run(() =>
                    accountServicesClient.GetGroups(userId: userId,
                                                    userGroupTypeCodes: null,
                                                    exactName: null,
                                                    query: null,
                                                    userGroupTags: null,
                                                    tagsFilter: null,
                                                    neLat: null,
                                                    neLon: null,
                                                    within: null,
                                                    start: start,
                                                    count: c_groupLimit,
                                                    userGroupFilters: null,
                                                    userGroupPrivacies: null,
                                                    isMember: null,
                                                    dataFilters: null,
                                                    sortKey: null,
                                                    "Alias"));
                AuthenticationLostUtility.ValidateAuthentication(getGroupsResponse);

                if (getGroupsResponse.OK != null)
                    groups = getGroupsResponse.OK;
                else
                    Log.Warn("GetGroupsForUser response not OK: {0}", getGroupsResponse.CreateException());
            }
            catch (Libronix.Utility.Net.WebServiceException exception)
            {
                Log.Warn("GetGroupsForUser failed: {0}", exception);
            }

            if (groups != null)
            {
                Log.Debug("Got {0} groups", groups.Count);
                return groups;
            }
            else
            {
                return null;
            }
        }
    }
}
