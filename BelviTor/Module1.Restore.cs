// The restore dialogs and their restore threads: each logs in to the job's IMAP mailbox and
// appends every message of the job's sources (read through Aspose.Email) into the folder named
// after its source, through the worker pool; the date filter and the duplicate check keep messages
// out; the job's log gets every outcome, written through the log pool while the workers run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Olm;
using Aspose.Email.Storage.Pst;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;

internal partial class Module1
{
    /// <summary>
    /// Items in the worker pool that appends messages; ExportMultiItemThreadConstruct would cut
    /// anything above 40.
    /// </summary>
    internal const int RestoreWorkerCount = 4;

    /// <summary>
    /// Each dialog type's vtable and message map are built on first use and shared by every later
    /// dialog of that type.
    /// </summary>
    private static unsafe nint* s_pstDialogVtable, s_olmDialogVtable, s_mboxDialogVtable, s_msgDialogVtable, s_emlDialogVtable;
    private static unsafe AFX_MSGMAP* s_pstDialogMap, s_olmDialogMap, s_mboxDialogMap, s_msgDialogMap;

    // A restore dialog: made at once (hidden by its WM_WINDOWPOSCHANGING); OnInitDialog starts its restore thread.
    private static unsafe T* CreateRestoreDialog<T>(T* dialog, CWnd* pParentWnd, uint nIDTemplate, ref nint* vtable, string name, delegate*<CRuntimeClass*> getBaseClass,
        delegate*<T*, CDataExchange*, void> doDataExchange, delegate*<T*, AFX_MSGMAP*> getMessageMap, delegate*<T*, void> onOK, delegate*<T*, void> onCancel, delegate*<T*, int> onInitDialog) where T : unmanaged
    {
        if (vtable == null)
        {
            // The base class, size and handlers are fixed by the first call; later calls reuse
            // this table whatever they pass.
            vtable = ClassVtable(CDialogVtable(), RuntimeClass(name, (uint)sizeof(T), 0, (nint)getBaseClass), (VtDoDataExchange, (nint)doDataExchange),
                (VtGetMessageMap, (nint)getMessageMap), (VtOnOK, (nint)onOK), (VtOnCancel, (nint)onCancel), (VtOnInitDialog, (nint)onInitDialog));
        }
        CDialogConstruct(dialog, nIDTemplate, pParentWnd, vtable);
        CreateDialog(dialog, 0);
        return dialog;
    }

    private static unsafe AFX_MSGMAP* RestoreDialogMap<T>(ref AFX_MSGMAP* map, delegate*<T*, tagWINDOWPOS*, void> onWindowPosChanging) where T : unmanaged =>
        map != null ? map : map = MessageMap(CDialogGetThisMessageMap(), ON_WM_WINDOWPOSCHANGING<T>(onWindowPosChanging), ON_MESSAGE<CWnd>(WM_RESTORE_THREAD_END, &OnRestoreThreadEnded));

    internal static unsafe CDlgThreadRestorePSTinSingleMailbox* PSTRestoreDialogConstruct(CDlgThreadRestorePSTinSingleMailbox* dialog, CWnd* pParentWnd) =>
        CreateRestoreDialog(dialog, pParentWnd, IDD_RESTORE_PST, ref s_pstDialogVtable, "CDlgThreadRestorePSTinSingleMailbox", &GetPSTRestoreDialogBaseClass,
            &PSTRestoreDialogDoDataExchange, &GetPSTRestoreDialogMessageMap, &PSTRestoreDialogOnOK, &PSTRestoreDialogOnCancel, &PSTRestoreDialogOnInitDialog);

    internal static unsafe CDlgThreadRestoreOLMinSingleMailbox* OLMRestoreDialogConstruct(CDlgThreadRestoreOLMinSingleMailbox* dialog, CWnd* pParentWnd) =>
        CreateRestoreDialog(dialog, pParentWnd, IDD_RESTORE_OLM, ref s_olmDialogVtable, "CDlgThreadRestoreOLMinSingleMailbox", &GetOLMRestoreDialogBaseClass,
            &OLMRestoreDialogDoDataExchange, &GetOLMRestoreDialogMessageMap, &OLMRestoreDialogOnOK, &OLMRestoreDialogOnCancel, &OLMRestoreDialogOnInitDialog);

    internal static unsafe CDlgThreadRestoreMBOXinSingleMailbox* MBOXRestoreDialogConstruct(CDlgThreadRestoreMBOXinSingleMailbox* dialog, CWnd* pParentWnd) =>
        CreateRestoreDialog(dialog, pParentWnd, IDD_RESTORE_MBOX, ref s_mboxDialogVtable, "CDlgThreadRestoreMBOXinSingleMailbox", &GetMBOXRestoreDialogBaseClass,
            &MBOXRestoreDialogDoDataExchange, &GetMBOXRestoreDialogMessageMap, &MBOXRestoreDialogOnOK, &MBOXRestoreDialogOnCancel, &MBOXRestoreDialogOnInitDialog);

    internal static unsafe CDlgThreadRestoreMSGinSingleMailbox* MSGRestoreDialogConstruct(CDlgThreadRestoreMSGinSingleMailbox* dialog, CWnd* pParentWnd) =>
        CreateRestoreDialog(dialog, pParentWnd, IDD_RESTORE_MSG, ref s_msgDialogVtable, "CDlgThreadRestoreMSGinSingleMailbox", &GetMSGRestoreDialogBaseClass,
            &MSGRestoreDialogDoDataExchange, &GetMSGRestoreDialogMessageMap, &MSGRestoreDialogOnOK, &MSGRestoreDialogOnCancel, &MSGRestoreDialogOnInitDialog);

    // The EML dialog has the MSG dialog's layout and handlers; only its restore differs.
    internal static unsafe CDlgThreadRestoreEMLinSingleMailbox* EMLRestoreDialogConstruct(CDlgThreadRestoreEMLinSingleMailbox* dialog, CWnd* pParentWnd) =>
        (CDlgThreadRestoreEMLinSingleMailbox*)CreateRestoreDialog((CDlgThreadRestoreMSGinSingleMailbox*)dialog, pParentWnd, IDD_RESTORE_EML, ref s_emlDialogVtable, "CDlgThreadRestoreEMLinSingleMailbox", &GetMSGRestoreDialogBaseClass,
            &MSGRestoreDialogDoDataExchange, &GetMSGRestoreDialogMessageMap, &MSGRestoreDialogOnOK, &MSGRestoreDialogOnCancel, &EMLRestoreDialogOnInitDialog);

    internal static unsafe AFX_MSGMAP* PSTRestoreDialogGetThisMessageMap() => RestoreDialogMap<CDlgThreadRestorePSTinSingleMailbox>(ref s_pstDialogMap, &PSTRestoreDialogOnWindowPosChanging);

    internal static unsafe AFX_MSGMAP* OLMRestoreDialogGetThisMessageMap() => RestoreDialogMap<CDlgThreadRestoreOLMinSingleMailbox>(ref s_olmDialogMap, &OLMRestoreDialogOnWindowPosChanging);

    internal static unsafe AFX_MSGMAP* MBOXRestoreDialogGetThisMessageMap() => RestoreDialogMap<CDlgThreadRestoreMBOXinSingleMailbox>(ref s_mboxDialogMap, &MBOXRestoreDialogOnWindowPosChanging);

    internal static unsafe AFX_MSGMAP* MSGRestoreDialogGetThisMessageMap() => RestoreDialogMap<CDlgThreadRestoreMSGinSingleMailbox>(ref s_msgDialogMap, &MSGRestoreDialogOnWindowPosChanging);

    /// <summary>
    /// 1 when the restore thread started; 0 when AfxBeginThread gave null.
    /// </summary>
    internal static unsafe int PSTRestoreDialogOnInitDialog(CDlgThreadRestorePSTinSingleMailbox* dialog) => AfxBeginThread(&threadPSTRestoreInImapMBSingleMailbox, dialog) != null ? 1 : 0;

    internal static unsafe int OLMRestoreDialogOnInitDialog(CDlgThreadRestoreOLMinSingleMailbox* dialog) => AfxBeginThread(&threadOLMRestoreInImapMBSingleMailbox, dialog) != null ? 1 : 0;

    internal static unsafe int MBOXRestoreDialogOnInitDialog(CDlgThreadRestoreMBOXinSingleMailbox* dialog) => AfxBeginThread(&threadMBOXRestoreInImapMBSingleMailbox, dialog) != null ? 1 : 0;

    internal static unsafe int MSGRestoreDialogOnInitDialog(CDlgThreadRestoreMSGinSingleMailbox* dialog) => AfxBeginThread(&threadMSGRestoreInImapMBSingleMailbox, dialog) != null ? 1 : 0;

    internal static unsafe int EMLRestoreDialogOnInitDialog(CDlgThreadRestoreMSGinSingleMailbox* dialog) => AfxBeginThread(&threadEMLRestoreInImapMBSingleMailbox, dialog) != null ? 1 : 0;

    internal static unsafe uint threadEMLRestoreInImapMBSingleMailbox(void* p)
    {
        EMLRestore((CDlgThreadRestoreEMLinSingleMailbox*)p);
        // Posted only after the restore returns, to the window handle at +32, so the dialog learns
        // its thread is done.
        PostMessageW(*(int*)((byte*)p + 32), WM_RESTORE_THREAD_END, 0u, 0);
        return 0u;
    }

    // ---- the restore bodies ----

    internal static unsafe void MBOXRestore(CDlgThreadRestoreMBOXinSingleMailbox* dialog) =>
        RestoreSources(dialog, 0, ReadMbox, &WaitWhileMBOXRestoreJobPaused, &GetFreeMBOXRestoreProcess, &WaitForAllMBOXRestoreProcesses);

    internal static unsafe void MSGRestore(CDlgThreadRestoreMSGinSingleMailbox* dialog) =>
        RestoreSources(dialog, 4, (holder, path) => MessageFiles(path, "*.msg").Select(file => MapiMessage.Load(file).ToMailMessage()),
            &WaitWhileMSGRestoreJobPaused, &GetFreeMSGRestoreProcess, &WaitForAllMSGRestoreProcesses);

    internal static unsafe void EMLRestore(CDlgThreadRestoreEMLinSingleMailbox* dialog) =>
        RestoreSources((CDlgThreadRestoreMSGinSingleMailbox*)dialog, 4, (holder, path) => MessageFiles(path, "*.eml").Select(MailMessage.Load),
            &WaitWhileMSGRestoreJobPaused, &GetFreeMSGRestoreProcess, &WaitForAllMSGRestoreProcesses);

    internal static unsafe void OLMRestore(CDlgThreadRestoreOLMinSingleMailbox* dialog)
    {
        // The manager root lives at +212, the address RestoreSources hands to read. It is freed
        // only after RestoreSources has waited for every worker.
        gcroot<CAsposeEmailOLMManager>* holder = AllocOLMManager((gcroot<CAsposeEmailOLMManager>*)((nint)dialog + 212));
        RestoreSources(dialog, 0, (root, path) => GetOLMManager(SetOLMManager((gcroot<CAsposeEmailOLMManager>*)root, new CAsposeEmailOLMManager(path))).Messages(),
            &WaitWhileOLMRestoreJobPaused, &GetFreeOLMRestoreProcess, &WaitForAllOLMRestoreProcesses);
        FreeOLMManager(holder);
    }

    internal static unsafe void PSTRestore(CDlgThreadRestorePSTinSingleMailbox* dialog)
    {
        gcroot<CAsposeEmailPSTManager>* holder = AllocPSTManager((gcroot<CAsposeEmailPSTManager>*)((nint)dialog + 212));
        RestoreSources(dialog, 0, (root, path) => GetPSTManager(SetPSTManager((gcroot<CAsposeEmailPSTManager>*)root, new CAsposeEmailPSTManager(path))).Messages(),
            &WaitWhilePSTRestoreJobPaused, &GetFreePSTRestoreProcess, &WaitForAllPSTRestoreProcesses);
        FreePSTManager(holder);
    }

    private static IEnumerable<MailMessage> ReadMbox(nint holder, string path)
    {
        // The reader is disposed when the enumeration ends, and also when the loop leaves early,
        // as on a stop.
        using (MboxrdStorageReader reader = new MboxrdStorageReader(path))
        {
            for (MailMessage message = reader.ReadNextMessage(); message != null; message = reader.ReadNextMessage())
            {
                yield return message;
            }
        }
    }

    // a message file, or the message files of a folder
    private static IEnumerable<string> MessageFiles(string path, string pattern) => Directory.Exists(path) ? Directory.GetFiles(path, pattern).OrderBy(file => file) : new[] { path };

    // One restore: the pools, the log and the duplicate check, the login, then each source's messages
    // (`low` is 4 where the dialog's members sit 4 bytes lower). Stopping, a failed login or an
    // unreadable source ends it; the log says which.
    private static unsafe void RestoreSources<T>(T* dialog, int low, Func<nint, string, IEnumerable<MailMessage>> read,
        delegate*<T*, int> waitWhilePaused, delegate*<T*, ST_MULTI_PROCESS*> getFree, delegate*<T*, void> waitForAll) where T : unmanaged
    {
        nint d = (nint)dialog;
        ST_IMAP_RESTORE_JOB* job = g_pST_IMAP_RESTORE_JOB;
        *(int*)(d + 284 - low) = (int)ExportMultiItemThreadConstruct((CSCExportMultiItemThread*)@new(332u), RestoreWorkerCount);
        *(int*)(d + 292 - low) = (int)ExportMultiItemThreadConstruct((CSCExportMultiItemThread*)@new(332u), 1);
        // The one-item log pool made above lets only one log write run at a time.
        CSCRestoreLogManager* log = (CSCRestoreLogManager*)@new((uint)sizeof(CSCRestoreLogManager));
        CString.Set(&log->strLogFile, CString.Get((CString*)((nint)g_pST_RESTORE_JOB_NAME + 4)) + ".log");
        // Lines go through the log pool until SetLogInPool turns this off.
        log->bInPool = true;
        *(int*)(d + 208 - low) = (int)log;
        CSCDuplicateItemDataManager* duplicates = (CSCDuplicateItemDataManager*)@new(92u);
        ResetDuplicateItemData(duplicates);
        SetInsertDataInThread(duplicates, true);
        *(int*)(d + 288 - low) = (int)duplicates;
        string user = CString.Get(&job->strID), host = CString.Get(&job->strIPAddress);
        int[] counts = new int[3];
        ImapClient client = new ImapClient();
        try
        {
            // A zero or negative timeout keeps the client's default; seconds become ms, so 30
            // gives 30000.
            if (job->nConnectionTimeout > 0)
            {
                client.Timeout = job->nConnectionTimeout * 1000;
            }
            // A nonzero nProtocol is used as the port; otherwise 993 with SSL on connect, and 143
            // without.
            client.Connect(host, job->nProtocol != 0 ? job->nProtocol : job->bSSL != 0 ? 993 : 143, job->bSSL != 0 ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
            client.Authenticate(user, CString.Get(&job->strPassword));
            for (CList.CNode* node = job->listSource.m_pNodeHead; node != null; node = node->pNext)
            {
                string path = CString.Get((CString*)(node->data + 4));
                // The duplicate check starts over for each source, since each source goes to its
                // own folder.
                ClearDuplicateItemData(duplicates);
                IMailFolder folder;
                // Workers append under the same SyncRoot, so opening and fetching the folder
                // cannot interleave with an append.
                lock (client.SyncRoot)
                {
                    folder = DestinationFolder(client, Path.GetFileNameWithoutExtension(path));
                    LoadFolderItems(duplicates, folder);
                }
                // Messages are read one at a time as the loop asks for them, so a source can fail
                // partway.
                foreach (MailMessage message in read(d + 212, path))
                {
                    // 0 means stop: the remaining sources are skipped, but the waits and the
                    // summary below still run.
                    if (waitWhilePaused(dialog) == 0)
                    {
                        RestoreLog(dialog, low, "the restore was stopped");
                        goto stopped;
                    }
                    if (!IsInRestoreDateFilter(&job->stFilter, message.Date))
                    {
                        counts[1]++;
                    }
                    else if (IsDuplicateItem(duplicates, message.MessageId, message.Date, message.Subject))
                    {
                        counts[2]++;
                        ST_DUPLICATE_ITEM_MULTI_PROCESS* duplicate = GetFreeDuplicateItemProcess(duplicates);
                        // The duplicate's log line runs on a duplicate pool item, whose event
                        // marks it busy until the line is handed to the log.
                        StartWork((CEvent*)((nint)duplicate + 4), null, () => RestoreLog((void*)d, low, $"duplicate \"{message.Subject}\" skipped"));
                    }
                    else
                    {
                        nint item = (nint)getFree(dialog);
                        // The item's root holds the message while the worker runs; the worker
                        // reads it back from there.
                        SetMailMessage((gcroot<MailMessage>*)item, message);
                        StartWork((CEvent*)(item + 52), (gcroot<IAsyncResult>*)(item + 4), () => AppendMessage((void*)d, low, client, folder, GetMailMessage((gcroot<MailMessage>*)item), counts));
                    }
                }
            }
        stopped:;
        }
        catch (Exception e)
        {
            RestoreLog(dialog, low, $"the restore into {user} at {host}:{job->nProtocol} failed: {e.Message}");
        }
        // Duplicate log work and every worker must end before the summary is logged and before the
        // client they share is closed and freed.
        WaitForDuplicateItemProcesses(duplicates);
        waitForAll(dialog);
        RestoreLog(dialog, low, $"{counts[0]} restored, {counts[1]} filtered out, {counts[2]} duplicates skipped");
        if (client.IsConnected)
        {
            client.Disconnect(true);
        }
        client.Dispose();
        ReleaseDuplicateItemData(duplicates);
        DuplicateItemLogThreadDestruct((CSCDuplicateItemLogThread*)*(int*)((nint)duplicates + 16));
        delete((void*)*(int*)((nint)duplicates + 16), 808u);
        delete(duplicates, 92u);
        // Destructing each pool waits for its pending work, so queued log lines, the summary among
        // them, are written before the pools go.
        foreach (int pool in new[] { 284 - low, 292 - low })
        {
            ExportMultiItemThreadDestruct((CSCExportMultiItemThread*)*(int*)(d + pool));
            delete((void*)*(int*)(d + pool), 332u);
            *(int*)(d + pool) = 0;
        }
        // The log is freed last, once every pooled write has run; its slot is zeroed after.
        delete(log, (uint)sizeof(CSCRestoreLogManager));
        *(int*)(d + 208 - low) = 0;
    }

    // the folder named after the source, made when the mailbox has none
    private static IMailFolder DestinationFolder(ImapClient client, string name)
    {
        try
        {
            return client.GetFolder(name);
        }
        catch (FolderNotFoundException)
        {
            // Made under the first personal namespace as a folder that holds messages; a source
            // path ending in Inbox.pst gives the name Inbox. An empty namespace list throws, which
            // ends the restore.
            return client.GetFolder(client.PersonalNamespaces[0]).Create(name, true);
        }
    }

    private static unsafe void AppendMessage(void* dialog, int low, ImapClient client, IMailFolder folder, MailMessage message, int[] counts)
    {
        try
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // MailKit appends MimeKit messages, so the Aspose message is written out and
                // parsed again; Position must go back to 0, or Load would start at the end.
                message.Save(stream);
                stream.Position = 0;
                MimeMessage mime = MimeMessage.Load(stream);
                // ImapClient runs one command at a time; SyncRoot is the lock every user of this
                // client shares.
                lock (client.SyncRoot)
                {
                    folder.Append(mime);
                }
            }
            // Counted only after a successful append; four workers may add at once, hence
            // Interlocked. A failed message is logged, and the restore goes on.
            Interlocked.Increment(ref counts[0]);
            RestoreLog(dialog, low, $"\"{message.Subject}\" restored into {folder.FullName}");
        }
        catch (Exception e)
        {
            RestoreLog(dialog, low, $"\"{message.Subject}\" was not restored: {e.Message}");
        }
    }

    // A pool item's work: the item is busy (its event reset) until the work is done.
    private static unsafe void StartWork(CEvent* itemEvent, gcroot<IAsyncResult>* result, Action work)
    {
        int hEvent = itemEvent->m_hObject;
        // The item is made busy before the task can start, so it cannot be handed out again while
        // its work is pending.
        ResetEvent(hEvent);
        Task task = Task.Run(() =>
        {
            try
            {
                work();
            }
            finally
            {
                // Set in finally, so the item is free again even when the work throws.
                SetEvent(hEvent);
            }
        });
        if (result != null)
        {
            SetAsyncResult(result, task);
        }
    }

    // ---- the job's log ----

    private static readonly object s_logFileLock = new object(), s_logPoolLock = new object();

    internal static unsafe void RestoreLog(void* dialog, int low, string text)
    {
        CSCRestoreLogManager* log = (CSCRestoreLogManager*)*(int*)((nint)dialog + 208 - low);
        // The time is taken when the line is logged, not when a pool item writes it.
        string path = CString.Get(&log->strLogFile), line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {text}{Environment.NewLine}";
        Action write = () =>
        {
            // Direct and pooled writes take the same lock, so lines never interleave in the file.
            lock (s_logFileLock)
            {
                File.AppendAllText(path, line);
            }
        };
        if (!log->bInPool)
        {
            write();
            return;
        }
        CSCExportMultiItemThread* pool = (CSCExportMultiItemThread*)*(int*)((nint)dialog + 292 - low);
        // Picking the item and resetting its event in StartWork happen under one lock, so the next
        // caller only sees the item once it is busy. The loop retries in 200 ms waits until one is
        // free.
        lock (s_logPoolLock)
        {
            ST_MULTI_PROCESS* item;
            while ((item = ExportMultiItemThreadGetIndexedObject(pool, 200)) == null)
            {
            }
            StartWork((CEvent*)((nint)item + 52), (gcroot<IAsyncResult>*)((nint)item + 4), write);
        }
    }

    // The log manager: false writes the lines at once, no longer through the log pool.
    internal static unsafe void SetLogInPool(uint logManager, bool bInPool) => ((CSCRestoreLogManager*)logManager)->bInPool = bInPool;

    // ---- the job's date filter ----

    // A message is in a range when from <= its day <= to; a message without a date is in none.
    internal static unsafe bool IsInRestoreDateFilter(ST_IMAP_RESTORE_FILTER* filter, DateTime date)
    {
        // With no multi-date filter, or an empty range list, every message passes.
        if (filter->bMultiTo == 0 || filter->nListStrTo.value == 0)
        {
            return true;
        }
        ATL.COleDateTime day = OleDate(date);
        bool inRange = false;
        foreach (string range in ListGetStrings(filter->nListStrTo))
        {
            // Each range is "from<TAB>to" in yyyy-MM-dd; a malformed range throws, and that ends
            // the restore.
            string[] ends = range.Split('\t');
            ATL.COleDateTime from = OleDate(DateTime.ParseExact(ends[0], "yyyy-MM-dd", null)), to = OleDate(DateTime.ParseExact(ends[1], "yyyy-MM-dd", null));
            // Both ends count, and only the day is compared, since OleDate drops the time.
            inRange |= (IsDateTimeGreater(&day, &from) || IsDateTimeEqual(&day, &from)) && (IsDateTimeLess(&day, &to) || IsDateTimeEqual(&day, &to));
        }
        // bMultiDateInclude true keeps the messages inside some range; false keeps those inside
        // none.
        return inRange == filter->bMultiDateInclude;
    }

    /// <summary>
    /// DateTime.MinValue, the value a missing date gets, becomes status 2; any other date becomes
    /// midnight of its day.
    /// </summary>
    private static ATL.COleDateTime OleDate(DateTime date) =>
        date == DateTime.MinValue ? new ATL.COleDateTime { m_status = 2 } : new ATL.COleDateTime { m_dt = date.Date.ToOADate() };

    // ---- the duplicate check: the keys of the folder's messages (+60) and of those restored (+72) ----

    private static unsafe HashSet<string> DuplicateItems(nint data) => (HashSet<string>)GCHandle.FromIntPtr((IntPtr)(*(int*)data)).Target;

    /// <summary>
    /// The Message-ID without its angle brackets, so &lt;a@b&gt; and a@b match; with no ID, the key
    /// is the round-trip date and the subject joined by |.
    /// </summary>
    private static string DuplicateItemKey(string messageId, DateTime date, string subject) =>
        string.IsNullOrEmpty(messageId) ? $"{date:o}|{subject}" : messageId.Trim('<', '>');

    // true when the message is in the folder already or was restored before; else it counts as restored
    internal static unsafe bool IsDuplicateItem(CSCDuplicateItemDataManager* manager, string messageId, DateTime date, string subject)
    {
        string key = DuplicateItemKey(messageId, date, subject);
        HashSet<string> restored = DuplicateItems((nint)manager + 72);
        // One lock covers both checks and the add, so two messages with the same key cannot both
        // pass. Adding the key makes a later copy in the same source a duplicate; +88 counts each
        // key let through.
        lock (restored)
        {
            if (DuplicateItems((nint)manager + 60).Contains(key) || !restored.Add(key))
            {
                return true;
            }
            *(int*)((nint)manager + 88) += 1;
            return false;
        }
    }

    private static unsafe void LoadFolderItems(CSCDuplicateItemDataManager* manager, IMailFolder folder)
    {
        folder.Open(FolderAccess.ReadOnly);
        HashSet<string> items = DuplicateItems((nint)manager + 60);
        // An empty folder is not fetched; 0 to -1 means every message. A message without a date
        // gets MinValue, just as a source message without one does.
        foreach (IMessageSummary summary in folder.Count == 0 ? new List<IMessageSummary>() : folder.Fetch(0, -1, MessageSummaryItems.Envelope))
        {
            items.Add(DuplicateItemKey(summary.Envelope.MessageId, summary.Envelope.Date?.UtcDateTime ?? DateTime.MinValue, summary.Envelope.Subject));
        }
        folder.Close();
        *(byte*)((nint)manager + 85) = 1;
    }

    // ST_ALL_DUPLICATE_ITEM_DATA: made, emptied, released
    internal static unsafe void InitAllDuplicateItemData(ST_ALL_DUPLICATE_ITEM_DATA* data)
    {
        // Made once; later calls keep the existing set.
        if (*(int*)data == 0)
        {
            *(int*)data = (int)GCHandle.ToIntPtr(GCHandle.Alloc(new HashSet<string>()));
        }
    }

    internal static unsafe void ClearAllDuplicateItemData(ST_ALL_DUPLICATE_ITEM_DATA* data)
    {
        if (*(int*)data != 0)
        {
            // Empties the set but keeps its handle.
            DuplicateItems((nint)data).Clear();
        }
    }

    internal static unsafe void ReleaseAllDuplicateItemData(ST_ALL_DUPLICATE_ITEM_DATA* data)
    {
        if (*(int*)data != 0)
        {
            // Zeroing lets a later Init make a new set and makes a second Release do nothing.
            GCHandle.FromIntPtr((IntPtr)(*(int*)data)).Free();
            *(int*)data = 0;
        }
    }

    // the end of ClearDuplicateItemData, after the pending duplicate log lines: both tables ready again
    internal static unsafe void InitDuplicateItemData(CSCDuplicateItemDataManager* manager)
    {
        InitAllDuplicateItemData((ST_ALL_DUPLICATE_ITEM_DATA*)((nint)manager + 72));
        InitAllDuplicateItemData((ST_ALL_DUPLICATE_ITEM_DATA*)((nint)manager + 60));
    }

    // ---- pool items ----

    internal static unsafe ST_MULTI_PROCESS* MultiProcessConstruct(ST_MULTI_PROCESS* item)
    {
        // The event at +52 is what the pool lock watches; the item starts free. Slot 0 holds the
        // message root and +4 the task root.
        CEventConstruct((CEvent*)((nint)item + 52), 1, 1);
        AllocMailMessage((gcroot<MailMessage>*)item);
        AllocAsyncResult((gcroot<IAsyncResult>*)((nint)item + 4));
        return item;
    }

    internal static unsafe void MultiProcessDestruct(ST_MULTI_PROCESS* item)
    {
        FreeMailMessage((gcroot<MailMessage>*)item);
        FreeAsyncResult((gcroot<IAsyncResult>*)((nint)item + 4));
    }

    internal static unsafe void MultiProcessReset(ST_MULTI_PROCESS* item)
    {
        // Only the targets are cleared; the handles stay for the next use until Destruct frees
        // them.
        SetMailMessage((gcroot<MailMessage>*)item, null);
        SetAsyncResult((gcroot<IAsyncResult>*)((nint)item + 4), null);
    }

    internal static unsafe ST_DUPLICATE_ITEM_MULTI_PROCESS* DuplicateItemProcessConstruct(ST_DUPLICATE_ITEM_MULTI_PROCESS* item)
    {
        CEventConstruct((CEvent*)((nint)item + 4), 1, 1);
        return item;
    }

    /// <summary>
    /// Zeroes +0 and the 8 bytes at +12, leaving the event at +4 alone.
    /// </summary>
    internal static unsafe void DuplicateItemProcessReset(ST_DUPLICATE_ITEM_MULTI_PROCESS* item)
    {
        *(int*)item = 0;
        *(long*)((nint)item + 12) = 0;
    }

    internal static unsafe void* DuplicateItemProcessDelete(ST_DUPLICATE_ITEM_MULTI_PROCESS* item, uint flags)
    {
        // Bit 1 frees the 20 bytes; the pointer is returned either way and must not be used after
        // a free.
        if ((flags & 1u) != 0u)
        {
            delete(item, 20u);
        }
        return item;
    }

    // CSCDuplicateItemLogThread::Wait: all items free, then reset
    internal static unsafe void DuplicateItemLogThreadWait(CSCDuplicateItemLogThread* thread, int hWnd)
    {
        // Waits without limit for all watched items before the used ones are reset.
        Lock((CMultiLock*)(*(int*)((nint)thread + 804)), INFINITE, 1, 0u);
        for (int i = 0; i < *(int*)thread; i++)
        {
            DuplicateItemProcessReset((ST_DUPLICATE_ITEM_MULTI_PROCESS*)(*(int*)((nint)thread + 4 + i * 4)));
        }
    }

    // ST_SEND_RESTORE_JOB_FOLDER_ITEM_DETAIL: nine texts and a number, emptied
    internal static unsafe void ResetFolderItemDetail(ST_SEND_RESTORE_JOB_FOLDER_ITEM_DETAIL* detail)
    {
        for (int i = 0; i < 9; i++)
        {
            // The count at +36 follows the nine 4-byte texts.
            CString.Release((CString*)detail + i);
        }
        *(int*)((nint)detail + 36) = 0;
    }

    // The restore thread's message loop while it waits: it dispatches what its own queue holds.
    internal static unsafe void SingleMBOXRestoreInImapMBMessageLoop(void* dialog)
    {
        tagMSG msg;
        // With flag 1 and no window filter, every message of this thread's queue is removed and
        // dispatched; the loop returns as soon as the queue is empty and never blocks.
        while (PeekMessageW(&msg, 0, 0u, 0u, 1u) != 0)
        {
            DispatchMessageW(&msg);
        }
    }

    internal static unsafe void SingleMSGRestoreInImapMBMessageLoop(void* dialog) => SingleMBOXRestoreInImapMBMessageLoop(dialog);

    internal static unsafe void SingleOLMRestoreInImapMBMessageLoop(void* dialog) => SingleMBOXRestoreInImapMBMessageLoop(dialog);

    internal static unsafe void SinglePSTRestoreInImapMBMessageLoop(void* dialog) => SingleMBOXRestoreInImapMBMessageLoop(dialog);
}

// The product's PST/OST reader: every message of every folder.
internal class CAsposeEmailPSTManager
{
    private readonly PersonalStorage m_storage;

    public CAsposeEmailPSTManager(string path) => m_storage = PersonalStorage.FromFile(path);

    public IEnumerable<MailMessage> Messages() => Messages(m_storage.RootFolder);

    /// <summary>
    /// Each folder's own messages come first, then its subfolders, depth first; each message is
    /// extracted only when enumerated.
    /// </summary>
    private IEnumerable<MailMessage> Messages(FolderInfo folder) =>
        folder.GetContents().Select(info => m_storage.ExtractMessage(info).ToMailMessage()).Concat(folder.GetSubFolders().SelectMany(Messages));
}

// The product's OLM reader: every message of every folder.
internal class CAsposeEmailOLMManager
{
    private readonly OlmStorage m_storage;

    public CAsposeEmailOLMManager(string path) => m_storage = new OlmStorage(path);

    public IEnumerable<MailMessage> Messages() => m_storage.FolderHierarchy.SelectMany(Messages);

    /// <summary>
    /// Each folder's own messages come first, then its subfolders, depth first; each message is
    /// extracted only when enumerated.
    /// </summary>
    private IEnumerable<MailMessage> Messages(OlmFolder folder) =>
        m_storage.EnumerateMessages(folder).Select(info => m_storage.ExtractMapiMessage(info).ToMailMessage()).Concat(folder.SubFolders.SelectMany(Messages));
}
