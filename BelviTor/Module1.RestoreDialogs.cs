using System;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    [SecuritySafeCritical]
    internal static unsafe Aspose.Email.MailMessage GetMailMessage(gcroot<Aspose.Email.MailMessage>* root)
    {
        // The gcroot slot holds a GCHandle as a 32-bit integer, so this and the other gcroot
        // helpers assume 32-bit pointers. Get returns the handle's current target and leaves the
        // slot unchanged.
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (Aspose.Email.MailMessage)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe gcroot<Aspose.Email.MailMessage>* SetMailMessage(gcroot<Aspose.Email.MailMessage>* root, Aspose.Email.MailMessage value)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        // This replaces the target in place while the handle and the slot stay the same. Root is
        // returned so calls can chain.
        gcHandle.Target = value;
        return root;
    }

    [return : MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDateTimeLess(ATL.COleDateTime* self, ATL.COleDateTime* date)
    {
        // ATL's COleDateTime keeps its date as a double at offset 0 and its status at offset 8,
        // where status 0 means valid. Unless both sides are valid the result is false, so a null
        // or invalid date is never less than anything.
        if (*(int*)((byte*)self + 8) == 0 && 0 == *(int*)((byte*)date + 8))
        {
            double value = *(double*)self;
            double otherCeiling;
            double valueCeiling;
            double adjustedValue;
            // Negative OLE dates count the day backwards but the time of day forwards, so raw
            // doubles do not sort by time. Values at or below the threshold are mirrored inside
            // their day. For example, -1.25 has ceiling -1 and maps to -1 - (-0.25) = -0.75, while
            // -1.75 maps to -0.25, so -1.75 sorts after -1.25. Values above the threshold,
            // including tiny negatives, are compared unchanged.
            if (value > -5.787037037037037e-06)
            {
                adjustedValue = value;
            }
            else
            {
                valueCeiling = Math.Ceiling(value);
                adjustedValue = valueCeiling - (value - valueCeiling);
            }
            double other = *(double*)date;
            double adjustedOther;
            if (other > -5.787037037037037e-06)
            {
                adjustedOther = other;
            }
            else
            {
                otherCeiling = Math.Ceiling(other);
                adjustedOther = otherCeiling - (other - otherCeiling);
            }
            return adjustedValue < adjustedOther;
        }

        return false;
    }

    [return : MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDateTimeGreater(ATL.COleDateTime* self, ATL.COleDateTime* date)
    {
        // This uses the same status rule and negative-date mapping as IsDateTimeLess. It returns
        // false when both dates map to the same value and for any status other than valid.
        if (*(int*)((byte*)self + 8) == 0 && 0 == *(int*)((byte*)date + 8))
        {
            double value = *(double*)self;
            double otherCeiling;
            double valueCeiling;
            double adjustedValue;
            if (value > -5.787037037037037e-06)
            {
                adjustedValue = value;
            }
            else
            {
                valueCeiling = Math.Ceiling(value);
                adjustedValue = valueCeiling - (value - valueCeiling);
            }
            double other = *(double*)date;
            double adjustedOther;
            if (other > -5.787037037037037e-06)
            {
                adjustedOther = other;
            }
            else
            {
                otherCeiling = Math.Ceiling(other);
                adjustedOther = otherCeiling - (other - otherCeiling);
            }
            return adjustedValue > adjustedOther;
        }

        return false;
    }

    [return : MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsDateTimeEqual(ATL.COleDateTime* self, ATL.COleDateTime* date)
    {
        // The statuses must match first, so a valid date never equals a null or invalid one.
        int status = *(int*)((byte*)self + 8);
        if (status == *(int*)((byte*)date + 8))
        {
            if (status == 0)
            {
                double value = *(double*)self;
                double other = *(double*)date;
                // Equality is an open band of the same width on each side, taken on the raw
                // doubles without the negative-date mapping. Values closer than the band count as
                // equal here even though IsDateTimeLess or IsDateTimeGreater may still order them.
                return value + 5.787037037037037e-06 > other && value - 5.787037037037037e-06 < other;
            }

            // Two null dates (status 2) are equal. Two dates sharing any other non-valid status
            // are not.
            return status == 2;
        }

        return false;
    }

    internal static unsafe void CopyFolderItemDetail(ST_SEND_RESTORE_JOB_FOLDER_ITEM_DETAIL* detail, ST_SEND_RESTORE_JOB_FOLDER_ITEM_DETAIL* other)
    {
        // The existing contents are reset before the copy. The copied layout is nine CString
        // fields at 4-byte steps followed by an int at +36, so a new field in the struct needs a
        // line here.
        ResetFolderItemDetail(detail);
        *(CString*)detail = *(CString*)other;
        *(CString*)((byte*)detail + 4) = *(CString*)((byte*)other + 4);
        *(CString*)((byte*)detail + 8) = *(CString*)((byte*)other + 8);
        *(CString*)((byte*)detail + 12) = *(CString*)((byte*)other + 12);
        *(CString*)((byte*)detail + 16) = *(CString*)((byte*)other + 16);
        *(CString*)((byte*)detail + 20) = *(CString*)((byte*)other + 20);
        *(CString*)((byte*)detail + 24) = *(CString*)((byte*)other + 24);
        *(CString*)((byte*)detail + 28) = *(CString*)((byte*)other + 28);
        *(CString*)((byte*)detail + 32) = *(CString*)((byte*)other + 32);
        *(int*)((byte*)detail + 36) = *(int*)((byte*)other + 36);
    }

    internal static unsafe CRuntimeClass* GetMBOXRestoreDialogBaseClass()
    {
        // The runtime-class chain of this dialog leads directly to CDialog.
        return CDialogGetThisClass();
    }

    internal static unsafe uint threadMBOXRestoreInImapMBSingleMailbox(void* p)
    {
        MBOXRestore((CDlgThreadRestoreMBOXinSingleMailbox*)p);
        // The restore runs to completion on the worker thread before the end message is posted to
        // the window handle stored at +32. Posting rather than sending keeps this thread from
        // waiting on the UI thread. The returned 0 is the thread exit code.
        PostMessageW(*(int*)((byte*)p + 32), WM_RESTORE_THREAD_END, 0u, 0);
        return 0u;
    }

    /// <summary>
    /// No controls are bound to member data.
    /// </summary>
    internal static unsafe void MBOXRestoreDialogDoDataExchange(CDlgThreadRestoreMBOXinSingleMailbox* dialog, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* GetMBOXRestoreDialogMessageMap(CDlgThreadRestoreMBOXinSingleMailbox* dialog)
    {
        return MBOXRestoreDialogGetThisMessageMap();
    }

    /// <summary>
    /// The body is empty, so this handler never ends the dialog.
    /// </summary>
    internal static unsafe void MBOXRestoreDialogOnOK(CDlgThreadRestoreMBOXinSingleMailbox* dialog)
    {
    }

    internal static unsafe void MBOXRestoreDialogOnCancel(CDlgThreadRestoreMBOXinSingleMailbox* dialog)
    {
    }

    internal static unsafe void ResumeMBOXRestoreJob(CDlgThreadRestoreMBOXinSingleMailbox* dialog)
    {
        // Writing 1 ends any wait in the pause loops, because they re-read this global on every
        // pass.
        g_dwJobRunningStatus = 1u;
    }

    internal static unsafe int WaitWhileMBOXRestoreJobPaused(CDlgThreadRestoreMBOXinSingleMailbox* dialog)
    {
        // Status 3 holds the caller here. Every fifth pass pumps messages instead of sleeping, so
        // messages are handled after about four 10 ms sleeps. The method returns 1 only if the
        // last status read is 1, whether or not a pause happened; any other value returns 0.
        int counter = 0;
        uint status = g_dwJobRunningStatus;
        if (status == 3)
        {
            do
            {
                counter++;
                if (counter == 5)
                {
                    counter = 0;
                    SingleMBOXRestoreInImapMBMessageLoop(dialog);
                }
                else
                {
                    Sleep(10u);
                }

                status = g_dwJobRunningStatus;
            }
            while (status == 3);
        }

        return (status == 1) ? 1 : 0;
    }

    internal static unsafe void WaitForMBOXRestoreLogProcesses(CDlgThreadRestoreMBOXinSingleMailbox* dialog)
    {
        if (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 292), 200, true))
        {
            do
            {
                SingleMBOXRestoreInImapMBMessageLoop(dialog);
            }
            while (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 292), 200, true));
        }
    }

    internal static unsafe ST_MULTI_PROCESS* GetFreeMBOXRestoreProcess(CDlgThreadRestoreMBOXinSingleMailbox* dialog)
    {
        // This never returns null. It retries with 200 ms per attempt and pumps messages between
        // tries until a process slot is free.
        ST_MULTI_PROCESS* process = ExportMultiItemThreadGetIndexedObject((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200);
        if (process == null)
        {
            do
            {
                SingleMBOXRestoreInImapMBMessageLoop(dialog);
                process = ExportMultiItemThreadGetIndexedObject((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200);
            }
            while (process == null);
        }

        return process;
    }

    internal static unsafe void WaitForAllMBOXRestoreProcesses(CDlgThreadRestoreMBOXinSingleMailbox* dialog)
    {
        // Each failed 200 ms lock attempt pumps the dialog's messages, so the window keeps
        // responding during the wait. The loop has no limit and returns only once every slot
        // locks.
        if (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200, true))
        {
            do
            {
                SingleMBOXRestoreInImapMBMessageLoop(dialog);
            }
            while (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200, true));
        }

        // The worker processes at +284 are drained before logging into the pool is switched off.
        // Only after that are the log processes at +292 awaited, so they are waited on once no
        // worker is still running.
        uint logManager = (uint)(*(int*)((byte*)dialog + 208));
        if (logManager != 0)
        {
            SetLogInPool(logManager, false);
        }

        WaitForMBOXRestoreLogProcesses(dialog);
    }

    internal static unsafe void MBOXRestoreDialogOnWindowPosChanging(CDlgThreadRestoreMBOXinSingleMailbox* dialog, tagWINDOWPOS* lpwndpos)
    {
        Default(dialog);
        // Offset 24 of WINDOWPOS holds the flags. Masking with -65 clears 0x40 (SWP_SHOWWINDOW),
        // so a position change that would show the dialog leaves it hidden. The default handling
        // runs first and sees the original flags.
        if (lpwndpos != null)
        {
            *(int*)((byte*)lpwndpos + 24) = *(int*)((byte*)lpwndpos + 24) & -65;
        }
    }

    [SecuritySafeCritical]
    internal static unsafe Aspose.Email.Storage.Mbox.MboxrdStorageReader GetMboxReader(gcroot<Aspose.Email.Storage.Mbox.MboxrdStorageReader>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (Aspose.Email.Storage.Mbox.MboxrdStorageReader)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe Aspose.Email.Storage.Mbox.MboxrdStorageReader GetMboxReaderTarget(gcroot<Aspose.Email.Storage.Mbox.MboxrdStorageReader>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (Aspose.Email.Storage.Mbox.MboxrdStorageReader)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe gcroot<Aspose.Email.Storage.Mbox.MboxrdStorageReader>* SetMboxReader(gcroot<Aspose.Email.Storage.Mbox.MboxrdStorageReader>* root, Aspose.Email.Storage.Mbox.MboxrdStorageReader value)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        gcHandle.Target = value;
        return root;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeMboxReader(gcroot<Aspose.Email.Storage.Mbox.MboxrdStorageReader>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        // This frees the handle and zeroes the slot. The handle must be allocated and not yet
        // freed. A later Get on the zeroed slot fails, because converting a zero IntPtr to
        // GCHandle throws.
        gcHandle.Free();
        *(int*)(root) = 0;
    }

    internal static unsafe CRuntimeClass* GetMSGRestoreDialogBaseClass()
    {
        return CDialogGetThisClass();
    }

    internal static unsafe uint threadMSGRestoreInImapMBSingleMailbox(void* p)
    {
        MSGRestore((CDlgThreadRestoreMSGinSingleMailbox*)p);
        PostMessageW(*(int*)((byte*)p + 32), WM_RESTORE_THREAD_END, 0u, 0);
        return 0u;
    }

    internal static unsafe void MSGRestoreDialogDoDataExchange(CDlgThreadRestoreMSGinSingleMailbox* dialog, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* GetMSGRestoreDialogMessageMap(CDlgThreadRestoreMSGinSingleMailbox* dialog)
    {
        return MSGRestoreDialogGetThisMessageMap();
    }

    internal static unsafe void MSGRestoreDialogOnOK(CDlgThreadRestoreMSGinSingleMailbox* dialog)
    {
    }

    internal static unsafe void MSGRestoreDialogOnCancel(CDlgThreadRestoreMSGinSingleMailbox* dialog)
    {
    }

    internal static unsafe void ResumeMSGRestoreJob(CDlgThreadRestoreMSGinSingleMailbox* dialog)
    {
        g_dwJobRunningStatus = 1u;
    }

    internal static unsafe int WaitWhileMSGRestoreJobPaused(CDlgThreadRestoreMSGinSingleMailbox* dialog)
    {
        int counter = 0;
        uint status = g_dwJobRunningStatus;
        if (status == 3)
        {
            do
            {
                counter++;
                if (counter == 5)
                {
                    counter = 0;
                    SingleMSGRestoreInImapMBMessageLoop(dialog);
                }
                else
                {
                    Sleep(10u);
                }

                status = g_dwJobRunningStatus;
            }
            while (status == 3);
        }

        return (status == 1) ? 1 : 0;
    }

    internal static unsafe void WaitForMSGRestoreLogProcesses(CDlgThreadRestoreMSGinSingleMailbox* dialog)
    {
        if (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 288), 200, true))
        {
            do
            {
                SingleMSGRestoreInImapMBMessageLoop(dialog);
            }
            while (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 288), 200, true));
        }
    }

    internal static unsafe ST_MULTI_PROCESS* GetFreeMSGRestoreProcess(CDlgThreadRestoreMSGinSingleMailbox* dialog)
    {
        ST_MULTI_PROCESS* process = ExportMultiItemThreadGetIndexedObject((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 280), 200);
        if (process == null)
        {
            do
            {
                SingleMSGRestoreInImapMBMessageLoop(dialog);
                process = ExportMultiItemThreadGetIndexedObject((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 280), 200);
            }
            while (process == null);
        }

        return process;
    }

    internal static unsafe void WaitForAllMSGRestoreProcesses(CDlgThreadRestoreMSGinSingleMailbox* dialog)
    {
        if (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 280), 200, true))
        {
            do
            {
                SingleMSGRestoreInImapMBMessageLoop(dialog);
            }
            while (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 280), 200, true));
        }

        // This dialog type uses offsets 280, 288 and 204 where the MBOX, OLM and PST dialogs use
        // 284, 292 and 208. The layouts differ, so offsets cannot be copied between dialog types.
        uint logManager = (uint)(*(int*)((byte*)dialog + 204));
        if (logManager != 0)
        {
            SetLogInPool(logManager, false);
        }

        WaitForMSGRestoreLogProcesses(dialog);
    }

    internal static unsafe void MSGRestoreDialogOnWindowPosChanging(CDlgThreadRestoreMSGinSingleMailbox* dialog, tagWINDOWPOS* lpwndpos)
    {
        Default(dialog);
        if (lpwndpos != null)
        {
            *(int*)((byte*)lpwndpos + 24) = *(int*)((byte*)lpwndpos + 24) & -65;
        }
    }

    [SecuritySafeCritical]
    internal static unsafe Aspose.Email.Mapi.MapiMessage GetMapiMessage(gcroot<Aspose.Email.Mapi.MapiMessage>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (Aspose.Email.Mapi.MapiMessage)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe gcroot<Aspose.Email.Mapi.MapiMessage>* SetMapiMessage(gcroot<Aspose.Email.Mapi.MapiMessage>* root, Aspose.Email.Mapi.MapiMessage value)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        gcHandle.Target = value;
        return root;
    }

    internal static unsafe CRuntimeClass* GetOLMRestoreDialogBaseClass()
    {
        return CDialogGetThisClass();
    }

    internal static unsafe uint threadOLMRestoreInImapMBSingleMailbox(void* p)
    {
        OLMRestore((CDlgThreadRestoreOLMinSingleMailbox*)p);
        PostMessageW(*(int*)((byte*)p + 32), WM_RESTORE_THREAD_END, 0u, 0);
        return 0u;
    }

    internal static unsafe void OLMRestoreDialogDoDataExchange(CDlgThreadRestoreOLMinSingleMailbox* dialog, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* GetOLMRestoreDialogMessageMap(CDlgThreadRestoreOLMinSingleMailbox* dialog)
    {
        return OLMRestoreDialogGetThisMessageMap();
    }

    internal static unsafe void OLMRestoreDialogOnOK(CDlgThreadRestoreOLMinSingleMailbox* dialog)
    {
    }

    internal static unsafe void OLMRestoreDialogOnCancel(CDlgThreadRestoreOLMinSingleMailbox* dialog)
    {
    }

    internal static unsafe void ResumeOLMRestoreJob(CDlgThreadRestoreOLMinSingleMailbox* dialog)
    {
        g_dwJobRunningStatus = 1u;
    }

    internal static unsafe int WaitWhileOLMRestoreJobPaused(CDlgThreadRestoreOLMinSingleMailbox* dialog)
    {
        int counter = 0;
        uint status = g_dwJobRunningStatus;
        if (status == 3)
        {
            do
            {
                counter++;
                if (counter == 5)
                {
                    counter = 0;
                    SingleOLMRestoreInImapMBMessageLoop(dialog);
                }
                else
                {
                    Sleep(10u);
                }

                status = g_dwJobRunningStatus;
            }
            while (status == 3);
        }

        return (status == 1) ? 1 : 0;
    }

    internal static unsafe void WaitForOLMRestoreLogProcesses(CDlgThreadRestoreOLMinSingleMailbox* dialog)
    {
        if (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 292), 200, true))
        {
            do
            {
                SingleOLMRestoreInImapMBMessageLoop(dialog);
            }
            while (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 292), 200, true));
        }
    }

    internal static unsafe ST_MULTI_PROCESS* GetFreeOLMRestoreProcess(CDlgThreadRestoreOLMinSingleMailbox* dialog)
    {
        ST_MULTI_PROCESS* process = ExportMultiItemThreadGetIndexedObject((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200);
        if (process == null)
        {
            do
            {
                SingleOLMRestoreInImapMBMessageLoop(dialog);
                process = ExportMultiItemThreadGetIndexedObject((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200);
            }
            while (process == null);
        }

        return process;
    }

    internal static unsafe void WaitForAllOLMRestoreProcesses(CDlgThreadRestoreOLMinSingleMailbox* dialog)
    {
        if (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200, true))
        {
            do
            {
                SingleOLMRestoreInImapMBMessageLoop(dialog);
            }
            while (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200, true));
        }

        uint logManager = (uint)(*(int*)((byte*)dialog + 208));
        if (logManager != 0)
        {
            SetLogInPool(logManager, false);
        }

        WaitForOLMRestoreLogProcesses(dialog);
    }

    internal static unsafe void OLMRestoreDialogOnWindowPosChanging(CDlgThreadRestoreOLMinSingleMailbox* dialog, tagWINDOWPOS* lpwndpos)
    {
        Default(dialog);
        if (lpwndpos != null)
        {
            *(int*)((byte*)lpwndpos + 24) = *(int*)((byte*)lpwndpos + 24) & -65;
        }
    }

    [SecuritySafeCritical]
    internal static unsafe CAsposeEmailOLMManager GetOLMManager(gcroot<CAsposeEmailOLMManager>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (CAsposeEmailOLMManager)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe gcroot<CAsposeEmailOLMManager>* SetOLMManager(gcroot<CAsposeEmailOLMManager>* root, CAsposeEmailOLMManager value)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        gcHandle.Target = value;
        return root;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeOLMManager(gcroot<CAsposeEmailOLMManager>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        gcHandle.Free();
        *(int*)(root) = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe gcroot<CAsposeEmailOLMManager>* AllocOLMManager(gcroot<CAsposeEmailOLMManager>* root)
    {
        // This allocates a normal handle with no target. Set fills it in later, and Free must
        // release it or the handle stays allocated.
        IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
        *(int*)(root) = (int)pointer.ToPointer();
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe Aspose.Email.Mapi.MapiMessage GetMapiMessageTarget(gcroot<Aspose.Email.Mapi.MapiMessage>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (Aspose.Email.Mapi.MapiMessage)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe Aspose.Email.Storage.Olm.OlmMessageInfo GetOlmMessageInfo(gcroot<Aspose.Email.Storage.Olm.OlmMessageInfo>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (Aspose.Email.Storage.Olm.OlmMessageInfo)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe Aspose.Email.Storage.Olm.OlmMessageInfo GetOlmMessageInfoTarget(gcroot<Aspose.Email.Storage.Olm.OlmMessageInfo>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (Aspose.Email.Storage.Olm.OlmMessageInfo)gcHandle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe gcroot<Aspose.Email.Storage.Olm.OlmMessageInfo>* SetOlmMessageInfo(gcroot<Aspose.Email.Storage.Olm.OlmMessageInfo>* root, Aspose.Email.Storage.Olm.OlmMessageInfo value)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        gcHandle.Target = value;
        return root;
    }

    internal static unsafe CRuntimeClass* GetPSTRestoreDialogBaseClass()
    {
        return CDialogGetThisClass();
    }

    internal static unsafe uint threadPSTRestoreInImapMBSingleMailbox(void* p)
    {
        PSTRestore((CDlgThreadRestorePSTinSingleMailbox*)p);
        PostMessageW(*(int*)((byte*)p + 32), WM_RESTORE_THREAD_END, 0u, 0);
        return 0u;
    }

    internal static unsafe void PSTRestoreDialogDoDataExchange(CDlgThreadRestorePSTinSingleMailbox* dialog, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* GetPSTRestoreDialogMessageMap(CDlgThreadRestorePSTinSingleMailbox* dialog)
    {
        return PSTRestoreDialogGetThisMessageMap();
    }

    internal static unsafe void PSTRestoreDialogOnOK(CDlgThreadRestorePSTinSingleMailbox* dialog)
    {
    }

    internal static unsafe void PSTRestoreDialogOnCancel(CDlgThreadRestorePSTinSingleMailbox* dialog)
    {
    }

    internal static unsafe void ResumePSTRestoreJob(CDlgThreadRestorePSTinSingleMailbox* dialog)
    {
        g_dwJobRunningStatus = 1u;
    }

    internal static unsafe int WaitWhilePSTRestoreJobPaused(CDlgThreadRestorePSTinSingleMailbox* dialog)
    {
        int counter = 0;
        uint status = g_dwJobRunningStatus;
        if (status == 3)
        {
            do
            {
                counter++;
                if (counter == 5)
                {
                    counter = 0;
                    SinglePSTRestoreInImapMBMessageLoop(dialog);
                }
                else
                {
                    Sleep(10u);
                }

                status = g_dwJobRunningStatus;
            }
            while (status == 3);
        }

        return (status == 1) ? 1 : 0;
    }

    internal static unsafe void WaitForPSTRestoreLogProcesses(CDlgThreadRestorePSTinSingleMailbox* dialog)
    {
        if (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 292), 200, true))
        {
            do
            {
                SinglePSTRestoreInImapMBMessageLoop(dialog);
            }
            while (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 292), 200, true));
        }
    }

    internal static unsafe ST_MULTI_PROCESS* GetFreePSTRestoreProcess(CDlgThreadRestorePSTinSingleMailbox* dialog)
    {
        ST_MULTI_PROCESS* process = ExportMultiItemThreadGetIndexedObject((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200);
        if (process == null)
        {
            do
            {
                SinglePSTRestoreInImapMBMessageLoop(dialog);
                process = ExportMultiItemThreadGetIndexedObject((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200);
            }
            while (process == null);
        }

        return process;
    }

    internal static unsafe void WaitForAllPSTRestoreProcesses(CDlgThreadRestorePSTinSingleMailbox* dialog)
    {
        if (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200, true))
        {
            do
            {
                SinglePSTRestoreInImapMBMessageLoop(dialog);
            }
            while (!ExportMultiItemThreadLockAll((CSCExportMultiItemThread*)*(int*)((byte*)dialog + 284), 200, true));
        }

        uint logManager = (uint)(*(int*)((byte*)dialog + 208));
        if (logManager != 0)
        {
            SetLogInPool(logManager, false);
        }

        WaitForPSTRestoreLogProcesses(dialog);
    }

    internal static unsafe void PSTRestoreDialogOnWindowPosChanging(CDlgThreadRestorePSTinSingleMailbox* dialog, tagWINDOWPOS* lpwndpos)
    {
        Default(dialog);
        if (lpwndpos != null)
        {
            *(int*)((byte*)lpwndpos + 24) = *(int*)((byte*)lpwndpos + 24) & -65;
        }
    }

    [SecuritySafeCritical]
    internal static unsafe CAsposeEmailPSTManager GetPSTManager(gcroot<CAsposeEmailPSTManager>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (CAsposeEmailPSTManager)gcHandle.Target;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot<CAsposeEmailPSTManager>* SetPSTManager(gcroot<CAsposeEmailPSTManager>* root, CAsposeEmailPSTManager value)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        gcHandle.Target = value;
        return root;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreePSTManager(gcroot<CAsposeEmailPSTManager>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        gcHandle.Free();
        *(int*)(root) = 0;
    }

    [SecuritySafeCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot<CAsposeEmailPSTManager>* AllocPSTManager(gcroot<CAsposeEmailPSTManager>* root)
    {
        IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
        *(int*)(root) = (int)pointer.ToPointer();
        return root;
    }

    [SecuritySafeCritical]
    internal static unsafe Aspose.Email.Storage.Pst.MessageInfo GetPstMessageInfo(gcroot<Aspose.Email.Storage.Pst.MessageInfo>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (Aspose.Email.Storage.Pst.MessageInfo)gcHandle.Target;
    }

    [SecuritySafeCritical]
    internal static unsafe Aspose.Email.Storage.Pst.MessageInfo GetPstMessageInfoTarget(gcroot<Aspose.Email.Storage.Pst.MessageInfo>* root)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        return (Aspose.Email.Storage.Pst.MessageInfo)gcHandle.Target;
    }

    [SecurityCritical]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe gcroot<Aspose.Email.Storage.Pst.MessageInfo>* SetPstMessageInfo(gcroot<Aspose.Email.Storage.Pst.MessageInfo>* root, Aspose.Email.Storage.Pst.MessageInfo value)
    {
        IntPtr pointer = new IntPtr(*(int*)root);
        GCHandle gcHandle = (GCHandle)(pointer);
        gcHandle.Target = value;
        return root;
    }

    internal static unsafe void DestroyAllDuplicateItemData(ST_ALL_DUPLICATE_ITEM_DATA* data)
    {
        ReleaseAllDuplicateItemData(data);
    }

    /// <summary>
    /// The flag lives in the byte at +84. ClearDuplicateItemData resets the neighbouring byte at
    /// +85, not this one.
    /// </summary>
    internal static unsafe void SetInsertDataInThread(CSCDuplicateItemDataManager* manager, [MarshalAs(UnmanagedType.U1)] bool bIsInsertDataInThread)
    {
        *(bool*)((byte*)manager + 84) = bIsInsertDataInThread;
    }

    internal static unsafe void ReleaseDuplicateItemData(CSCDuplicateItemDataManager* manager)
    {
        *(int*)((byte*)manager + 88) = 0;
        // The count at +88 is zeroed before the tables at +72 and +60 are released.
        ReleaseAllDuplicateItemData((ST_ALL_DUPLICATE_ITEM_DATA*)((byte*)manager + 72));
        ReleaseAllDuplicateItemData((ST_ALL_DUPLICATE_ITEM_DATA*)((byte*)manager + 60));
    }

    internal static unsafe void ResetDuplicateItemData(CSCDuplicateItemDataManager* manager)
    {
        // Pending duplicate-item processes are awaited before the tables at +72 and +60 they work
        // on are cleared and reinitialised.
        WaitForDuplicateItemProcesses(manager);
        *(int*)((byte*)manager + 88) = 0;
        ST_ALL_DUPLICATE_ITEM_DATA* data = (ST_ALL_DUPLICATE_ITEM_DATA*)((byte*)manager + 72);
        ClearAllDuplicateItemData(data);
        InitAllDuplicateItemData(data);
        data = (ST_ALL_DUPLICATE_ITEM_DATA*)((byte*)manager + 60);
        ClearAllDuplicateItemData(data);
        InitAllDuplicateItemData(data);
        // Any existing log thread is destroyed and then freed with its 808-byte size. The slot is
        // zeroed before the new allocation, so a throw cannot leave it pointing at the freed
        // thread.
        uint existing = (uint)(*(int*)((byte*)manager + 16));
        if (existing != 0)
        {
            CSCDuplicateItemLogThread* oldThread = (CSCDuplicateItemLogThread*)existing;
            DuplicateItemLogThreadDestruct(oldThread);
            delete(oldThread, 808u);
        }

        *(int*)((byte*)manager + 16) = 0;
        CSCDuplicateItemLogThread* allocated = (CSCDuplicateItemLogThread*)@new(808u);
        CSCDuplicateItemLogThread* logThread = null;
        // If construction throws, constructed stays false and finally frees the raw block. If
        // allocation returns null, logThread stays null and the slot ends as zero.
        bool constructed = false;
        try
        {
            if (allocated != null)
            {
                logThread = DuplicateItemLogThreadConstruct(allocated, 50);
            }

            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete(allocated, 808u);
            }
        }

        *(int*)((byte*)manager + 16) = (int)logThread;
    }

    internal static unsafe void ClearDuplicateItemData(CSCDuplicateItemDataManager* manager)
    {
        *(int*)((byte*)manager + 88) = 0;
        ClearAllDuplicateItemData((ST_ALL_DUPLICATE_ITEM_DATA*)((byte*)manager + 72));
        ClearAllDuplicateItemData((ST_ALL_DUPLICATE_ITEM_DATA*)((byte*)manager + 60));
        *(sbyte*)((byte*)manager + 85) = 0;
        WaitForDuplicateItemProcesses(manager);
        InitDuplicateItemData(manager);
    }

    internal static unsafe ST_DUPLICATE_ITEM_MULTI_PROCESS* GetFreeDuplicateItemProcess(CSCDuplicateItemDataManager* manager)
    {
        uint logThread = (uint)(*(int*)((byte*)manager + 16));
        // This returns null only when no log thread exists. Otherwise it retries without limit and
        // without pumping messages until a slot is free.
        if (logThread == 0)
        {
            return null;
        }

        ST_DUPLICATE_ITEM_MULTI_PROCESS* process = DuplicateItemLogThreadGetIndexedObject((CSCDuplicateItemLogThread*)logThread, 200);
        if (process == null)
        {
            do
            {
                process = DuplicateItemLogThreadGetIndexedObject((CSCDuplicateItemLogThread*)*(int*)((byte*)manager + 16), 200);
            }
            while (process == null);
        }

        return process;
    }

    internal static unsafe void WaitForDuplicateItemProcesses(CSCDuplicateItemDataManager* manager)
    {
        uint logThread = (uint)(*(int*)((byte*)manager + 16));
        // This does nothing when there is no log thread. The slot at +16 is re-read on each retry,
        // and no messages are pumped, so the calling thread blocks until every slot locks.
        if (logThread != 0 && !DuplicateItemLogThreadLockAll((CSCDuplicateItemLogThread*)logThread, 200, true))
        {
            while (!DuplicateItemLogThreadLockAll((CSCDuplicateItemLogThread*)*(int*)((byte*)manager + 16), 200, true))
            {
            }
        }
    }

    internal static unsafe void RemoveAllListNodes(CList* list)
    {
        CList.CNode* node = (CList.CNode*)*(int*)((byte*)list + 4);
        if (node != null)
        {
            do
            {
                node = (CList.CNode*)*(int*)node;
            }
            while (node != null);
        }

        *(int*)((byte*)list + 12) = 0;
        *(int*)((byte*)list + 16) = 0;
        *(int*)((byte*)list + 8) = 0;
        *(int*)((byte*)list + 4) = 0;
        // Nodes are allocated from the block chain at +20, so freeing that chain releases them.
        // The list fields are zeroed before the chain is freed, and the chain pointer is zeroed
        // afterwards.
        FreeDataChain(*(int*)((byte*)list + 20));
        *(int*)((byte*)list + 20) = 0;
    }

    internal static unsafe void SerializeTableDuplicateItemElements(CArchive* ar, ST_TABLE_DUPLICATE_ITEM_DATA** pElements, int nCount)
    {
        // A non-zero count with a null array is rejected. A zero count is accepted with or without
        // an array and moves nothing.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }

        // The archive mode is tested against CArchive.load. A clear bit means storing, so the
        // array is written; a set bit means loading.
        if ((*(int*)((byte*)ar + 24) & CArchive.load) == 0)
        {
            uint remaining = (uint)nCount;
            ST_TABLE_DUPLICATE_ITEM_DATA** element = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    int chunk;
                    // Each pass moves at most 536870911 pointers, so chunk * 4 = 2147483644 bytes
                    // stays below 2^31. The elements go through the archive as raw 4-byte pointer
                    // values, not as the data they point to.
                    if (remaining >= 536870911)
                    {
                        chunk = 536870911;
                    }
                    else
                    {
                        chunk = (int)remaining;
                    }

                    uint chunkCount = (uint)chunk;
                    Write(ar, element, chunkCount * 4);
                    remaining -= chunkCount;
                    element = (ST_TABLE_DUPLICATE_ITEM_DATA**)((byte*)element + chunkCount * 4);
                }
                while (remaining > 0);
            }
        }
        else
        {
            uint remaining = (uint)nCount;
            ST_TABLE_DUPLICATE_ITEM_DATA** element = pElements;
            if ((uint)nCount <= 0)
            {
                return;
            }

            do
            {
                int chunk;
                if (remaining >= 536870911)
                {
                    chunk = 536870911;
                }
                else
                {
                    chunk = (int)remaining;
                }

                uint chunkCount = (uint)chunk;
                uint byteCount = chunkCount * 4;
                // A short read means the archive ended early and raises an end-of-file archive
                // exception. Any chunks already read stay in the array.
                if (Read(ar, element, byteCount) != byteCount)
                {
                    AfxThrowArchiveException(CArchiveException.endOfFile, 0);
                    return;
                }

                remaining -= chunkCount;
                element = (ST_TABLE_DUPLICATE_ITEM_DATA**)((byte*)element + chunkCount * 4);
            }
            while (remaining > 0);
        }
    }

    /// <summary>
    /// A non-zero bFailIfExists makes the copy fail when the target already exists. The result is
    /// non-zero on success.
    /// </summary>
    internal unsafe static int CopyFile(char* lpExistingFileName, char* lpNewFileName, int bFailIfExists)
    {
        return CopyFileW(lpExistingFileName, lpNewFileName, bFailIfExists);
    }
}
