// Part of the stand-in for the online service (see Program.cs): the remote expense sync of an
// expense-card ("shell") org, which the program's DivvySyncManager starts, polls and closes through
// the JSON service actions sendMsgToDivvy, getDivvySyncStatus and resetDivvySyncStatus.
//
// Data files of a shell org (accounts.json "isShellOrg": true), in orgs/<login>/ (see Store.cs):
//   preferences.json   (Sync.cs hands it out) also holds: syncCardTransaction ("true"; missing or
//                      "false" stops the sync before any upload), ackPollCount, syncPollCount,
//                      intervalMs, syncStaleTimeInHour, and importEntities such as
//                      "Vendor;ChartOfAccount;Department;Job;"
//   cards/*.xml        the export actions the remote sync produces: one qbXML request each (e.g.
//                      CreditCardChargeAddRq, CreditCardCreditAddRq) with milaniaID and requestID
//                      attributes; a successful remote sync moves them to queue/, from where
//                      getExportActionsByBatch hands them out
//   divvy.json         the state of the remote sync, kept here and set by whoever sets up a case:
//     status           a ResultStatus number: 0 None, 1 InProgress, 2 Locked, 3 Considered,
//                      4 Success, 5 Failure (missing: 0)
//     lastSessionStartDateTime   when the remote sync last started (set by initiate_sync)
//     acknowledge      false: initiate_sync is never acknowledged, the status stays as it is
//     finish           false: the acknowledged sync never ends, the status stays 2
//     error, solution  when error is set, the remote sync ends in Failure with both
//     syncComplete     when sync_complete was last received
// initiate_sync sets Considered (acknowledged). Each getDivvySyncStatus answers the status, then
// moves Considered on to Locked and Locked on to Failure or Success (cards queued). InProgress,
// as a case sets it, stays until resetDivvySyncStatus, which sets None.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace ServiceReplacement
{
    /// <summary>divvy.json of a shell org.</summary>
    public class DivvyState
    {
        public int Status { get; set; }
        public string LastSessionStartDateTime { get; set; }
        public bool Acknowledge { get; set; } = true;
        public bool Finish { get; set; } = true;
        public string Error { get; set; }
        public string Solution { get; set; }
        public string SyncComplete { get; set; }
    }

    public partial class Service
    {
        private const int None = 0, Locked = 2, Considered = 3, Success = 4, Failure = 5;

        partial void HandleOtherJson(JsonRequest request, ref JToken data, ref bool handled)
        {
            string file = Store.Org(request.Account, "divvy.json");
            DivvyState state = Store.Read<DivvyState>(file);
            switch (request.Action)
            {
                case "sendMsgToDivvy":
                    string action = request.Query["syncAction"];
                    if (action == "initiate_sync")
                    {
                        state.Status = state.Acknowledge ? Considered : state.Status;
                        state.LastSessionStartDateTime = DateTime.Now.ToString("s");
                    }
                    else if (action == "sync_complete")
                    {
                        state.SyncComplete = DateTime.Now.ToString("s");
                    }
                    bool known = action == "initiate_sync" || action == "sync_complete";
                    data = new JObject { ["results"] = known ? "Success" : "Unknown syncAction: " + action };
                    break;
                case "getDivvySyncStatus":
                    bool failed = state.Status == Failure;
                    data = new JObject
                    {
                        ["results"] = state.Status.ToString(), ["error"] = failed ? state.Error : null,
                        ["solution"] = failed ? state.Solution : null, ["lastSessionStartDateTime"] = state.LastSessionStartDateTime
                    };
                    Advance(request.Account, state);
                    break;
                case "resetDivvySyncStatus":
                    state.Status = None;
                    data = new JObject();
                    break;
                default:
                    return;
            }
            Store.Write(file, state);
            handled = true;
        }

        /// <summary>The next step of a running remote sync; a successful end queues its cards.</summary>
        private void Advance(Account account, DivvyState state)
        {
            if (state.Status == Considered)
            {
                state.Status = Locked;
            }
            else if (state.Status == Locked && state.Finish)
            {
                state.Status = state.Error != null ? Failure : Success;
                foreach (string card in state.Error != null ? new string[0] : Files(account, "cards"))
                {
                    string queued = Store.PathOf(Store.Org(account, Path.Combine("queue", Path.GetFileName(card))));
                    Directory.CreateDirectory(Path.GetDirectoryName(queued));
                    File.Delete(queued);
                    File.Move(card, queued);
                }
            }
        }
    }
}
