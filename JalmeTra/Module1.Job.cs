// The restore job file (written with CArchive, read by the restore engine BelviTor.exe), its
// sources (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME records), the filter's lists, and the IMAP server
// check that the wizard and the job dialog run in a thread of their own.
using System;
using System.Threading;
using MailKit.Net.Imap;
using MailKit.Security;

internal partial class Module1
{
    // the job's int fields in the file: port, SSL, timeout, filter type, the two account rights,
    // the settings page's check, the index levels, EML, log size and level, delete source
    private static readonly int[] RestoreJobIntFields = { 12, 16, 28, 32, 36, 40, 4, 368, 372, 376, 380, 412, 420, 424, 428 };

    /// <summary>
    /// One routine for both directions, so store and load keep the same order: three texts, the int
    /// fields in array order, the filter, then the source count and records. The restore engine
    /// reads the same layout, so any change to the order breaks reading files already written.
    /// </summary>
    internal static unsafe void RestoreJobSerialize(ST_IMAP_RESTORE_JOB* job, CArchive* ar)
    {
        if (!IsStoring(ar))
        {
            // Loading needs the date-range list made and both lists empty, because the reads below
            // append to them.
            ClearFilter(&job->stFilter);
        }
        Serialize(ar, &job->strIPAddress);
        Serialize(ar, &job->strID);
        Serialize(ar, &job->strPassword);
        foreach (int offset in RestoreJobIntFields)
        {
            // Each entry is a byte offset into the job, read or written as a 4-byte int; the
            // first, 12, is the port.
            Serialize(ar, (int*)((nint)job + offset));
        }
        ST_IMAP_RESTORE_FILTER* filter = &job->stFilter;
        Serialize(ar, &filter->bMultiTo);
        Serialize(ar, &filter->bMultiDateInclude);
        SerializeStringList(ar, filter->nListStrTo);
        Serialize(ar, &filter->bFolderName);
        Serialize(ar, &filter->bFolderNameInclude);
        SerializeStringList(ar, &filter->listFolderName);
        if (IsStoring(ar))
        {
            WriteCount(ar, (uint)job->listSource.m_nCount);
            for (CList.CNode* node = job->listSource.m_pNodeHead; node != null; node = node->pNext)
            {
                BackupDirectoryNameSerialize((ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME*)node->data, ar);
            }
            return;
        }
        // Records are appended, so sources already on the list stay.
        for (uint count = ReadCount(ar); count > 0; count--)
        {
            ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* source = (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME*)@new((uint)sizeof(ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME));
            // The record is added before it is read, so the list owns it even if the read stops
            // partway.
            ListAddTail(&job->listSource, (int)source);
            BackupDirectoryNameSerialize(source, ar);
        }
    }

    // ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME::Serialize
    internal static unsafe void BackupDirectoryNameSerialize(ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, CArchive* ar)
    {
        if (IsStoring(ar)) BackupDirectoryNameStore(entry, ar); else BackupDirectoryNameLoad(entry, ar);
    }

    // ~ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME: its five texts
    internal static unsafe void BackupDirectoryNameDestructor(ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry)
    {
        // Five CString pointers at offsets 0, 4, 8, 12 and 16.
        for (int i = 0; i < 5; i++)
        {
            CString.Release((CString*)((nint)entry + 4 * i));
        }
    }

    internal static unsafe void SaveRestoreJob(ST_IMAP_RESTORE_JOB* job, string path) => SerializeFile(path, CArchive.store, job, &RestoreJobSerialize);

    internal static unsafe bool LoadRestoreJob(ST_IMAP_RESTORE_JOB* job, string path) => SerializeFile(path, CArchive.load, job, &RestoreJobSerialize);

    /// <summary>
    /// Frees the job itself, so the pointer is unusable afterwards. Records are deleted while the
    /// nodes still hold them, and only then are the nodes removed.
    /// </summary>
    internal static unsafe void RestoreJobRelease(ST_IMAP_RESTORE_JOB* job)
    {
        for (CList.CNode* node = job->listSource.m_pNodeHead; node != null; node = node->pNext)
        {
            BackupDirectoryNameDelete((ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME*)node->data, 1u);
        }
        SourceListRemoveAll(&job->listSource);
        if (job->stFilter.nListStrTo.value != 0)
        {
            ListRemoveAll(job->stFilter.nListStrTo);
            delete(job->stFilter.nListStrTo, (uint)sizeof(CList));
        }
        ListRemoveAll(&job->stFilter.listFolderName);
        delete(job, (uint)sizeof(ST_IMAP_RESTORE_JOB));
    }

    // No filter: flags off, both lists empty (the date-range list is made on first use).
    internal static unsafe void ClearFilter(ST_IMAP_RESTORE_FILTER* filter)
    {
        filter->bMultiTo = 0;
        filter->bMultiDateInclude = false;
        filter->bFolderName = 0;
        filter->bFolderNameInclude = false;
        if (filter->nListStrTo.value == 0)
        {
            filter->nListStrTo = @new((uint)sizeof(CList));
        }
        else
        {
            ListRemoveAll(filter->nListStrTo);
        }
        ListRemoveAll(&filter->listFolderName);
    }

    // A grid's or list control's rows, as texts, onto a list.
    internal static unsafe void ListAddWindowItems(CList* list, int hWnd)
    {
        foreach (string item in FindWnd(hWnd).Items)
        {
            ListAddString(list, item);
        }
    }

    // ---- the IMAP server check: connect and log in, then tell the window ----

    private static CancellationTokenSource s_serverCheckCancel;
    internal static string ServerCheckAnswer;

    internal static unsafe void StartServerCheck(int hWndNotify, ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* info, string password)
    {
        // Everything is copied out of info before the thread starts, since info lives in the
        // caller's frame.
        string host = CString.Get(&info->strIPAddress), user = CString.Get(&info->strID);
        bool ssl = info->bSSL;
        // Port 0 means 993 with SSL and 143 without. The timeout is in seconds, so 30 gives 30000
        // ms; 0 or less keeps MailKit's default.
        int port = info->nProtocol != 0 ? info->nProtocol : ssl ? 993 : 143, timeout = info->nConnectionTimeout;
        // Each check gets a new source, and Stop cancels only the latest.
        s_serverCheckCancel = new CancellationTokenSource();
        CancellationToken cancel = s_serverCheckCancel.Token;
        new Thread(() =>
        {
            try
            {
                using (ImapClient client = new ImapClient())
                {
                    if (timeout > 0)
                    {
                        client.Timeout = timeout * 1000;
                    }
                    client.Connect(host, port, ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None, cancel);
                    client.Authenticate(user, password, cancel);
                    client.Disconnect(true, cancel);
                }
                ServerCheckAnswer = $"the IMAP server {host}:{port} accepted {user}";
            }
            catch (Exception e)
            {
                // Any failure, cancellation included, ends here, so the window always gets the
                // finish message.
                ServerCheckAnswer = $"the check of the IMAP server {host}:{port} failed: {e.Message}";
            }
            PostMessageW(hWndNotify, WM_SERVER_CHECK_FINISHED, 0u, 0);
        }) { IsBackground = true }.Start();
    }

    internal static void StopServerCheck() => s_serverCheckCancel?.Cancel();
}
