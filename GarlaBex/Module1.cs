/*
 * Helpers for the application's dialogs, main frame, view, document, thread and lock objects. Each
 * takes a raw pointer to a native object and reads or writes its fields at fixed byte offsets.
 * Dialog data exchange binds control IDs to embedded control members, and the info-box click
 * handlers post one shared message to an owner window. Failed-items records go through an archive
 * in a fixed field order, with pointer arrays copied in bounded chunks. The online licence thread
 * runs three stages, waits for a busy state to clear and posts a completion message. Pointers are
 * kept and serialized as 4-byte ints, so every offset assumes that layout.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Posted by every info-box button handler below, with the clicked button's ID as wParam and
    /// the stored parent window ID as lParam.
    /// </summary>
    private const uint InfoBoxButtonMessage = 1588u;
    /// <summary>
    /// Posted with zero wParam and lParam by the licence-update thread function once all its stages
    /// have finished.
    /// </summary>
    private const uint OnlineLicenceUpdatedMessage = 1040u;
    /// <summary>
    /// Caps each serialized chunk so that chunk * 4 stays small: 536870911 * 4 is 2147483644, which
    /// fits in a uint byte count and in the int cast used to advance the cursor.
    /// </summary>
    private const uint MaxPointersPerChunk = 536870911u;

    // =========================================================================
    // DlgDravilixInfoBox
    // =========================================================================

    internal static unsafe void InfoBoxDoDataExchange(CDlgDravilixInfoBox* dialog, CDataExchange* pDX)
    {
        // Binds each control ID to the control object embedded in the dialog at that offset. The
        // first nine members lie 2880 bytes apart, from 4296 to 27336, and the last two lie at
        // 30216 and 30688. InfoBoxResetButtons reuses the first eight of these offsets.
        DDX_Control(pDX, 32873, (CWnd*)((nint)dialog + 4296));
        DDX_Control(pDX, 32874, (CWnd*)((nint)dialog + 7176));
        DDX_Control(pDX, 32876, (CWnd*)((nint)dialog + 10056));
        DDX_Control(pDX, 32877, (CWnd*)((nint)dialog + 12936));
        DDX_Control(pDX, 32878, (CWnd*)((nint)dialog + 15816));
        DDX_Control(pDX, 32879, (CWnd*)((nint)dialog + 18696));
        DDX_Control(pDX, 32880, (CWnd*)((nint)dialog + 21576));
        DDX_Control(pDX, 32881, (CWnd*)((nint)dialog + 24456));
        DDX_Control(pDX, 32872, (CWnd*)((nint)dialog + 27336));
        DDX_Control(pDX, 1081, (CWnd*)((nint)dialog + 30216));
        DDX_Control(pDX, 1082, (CWnd*)((nint)dialog + 30688));
    }

    /// <summary>
    /// Returns the class's static message map; the instance pointer is not used.
    /// </summary>
    internal static unsafe AFX_MSGMAP* InfoBoxGetMessageMap(CDlgDravilixInfoBox* dialog)
    {
        return InfoBoxGetThisMessageMap();
    }

    /// <summary>
    /// Does not call the base handler, so the base dialog's default OK handling is not reached from
    /// here.
    /// </summary>
    internal static unsafe void InfoBoxOnOK(CDlgDravilixInfoBox* dialog)
    {
    }

    /// <summary>
    /// Does not call the base handler, so the base dialog's default cancel handling is not reached
    /// from here.
    /// </summary>
    internal static unsafe void InfoBoxOnCancel(CDlgDravilixInfoBox* dialog)
    {
    }

    /// <summary>
    /// Stores the three status values in consecutive ints at 4212, 4216 and 4220. Nothing is
    /// redrawn here, so they take effect only when other code reads them.
    /// </summary>
    internal static unsafe void InfoBoxSetDisplayOptions(CDlgDravilixInfoBox* dialog, int iHelpButtonStatus, int iHeadingTextStatus, int iSubHeadingTextStatus)
    {
        *(int*)((nint)dialog + 4212) = iHelpButtonStatus;
        *(int*)((nint)dialog + 4216) = iHeadingTextStatus;
        *(int*)((nint)dialog + 4220) = iSubHeadingTextStatus;
    }

    internal static unsafe void InfoBoxResetButtons(CDlgDravilixInfoBox* dialog)
    {
        // Disables the eight controls at 4296 through 24456. The control at 27336 (ID 32872) and
        // the two at 30216 and 30688 keep their current enabled state.
        EnableWindow((CWnd*)((nint)dialog + 4296), 0);
        EnableWindow((CWnd*)((nint)dialog + 7176), 0);
        EnableWindow((CWnd*)((nint)dialog + 10056), 0);
        EnableWindow((CWnd*)((nint)dialog + 12936), 0);
        EnableWindow((CWnd*)((nint)dialog + 15816), 0);
        EnableWindow((CWnd*)((nint)dialog + 18696), 0);
        EnableWindow((CWnd*)((nint)dialog + 21576), 0);
        EnableWindow((CWnd*)((nint)dialog + 24456), 0);
    }

    internal static unsafe void InfoBoxSetButtonProperty(CDlgDravilixInfoBox* dialog, ST_BUTTON_PRPPERTY* objST_BUTTON_PRPPERTY)
    {
        // Copies the caller's properties into the dialog's embedded copy at 4160 rather than
        // keeping the caller's pointer.
        CopyButtonProperty((ST_BUTTON_PRPPERTY*)((nint)dialog + 4160), objST_BUTTON_PRPPERTY);
    }

    /// <summary>
    /// The stored ID at 4200 is sent as lParam with every button message that the click handlers
    /// post.
    /// </summary>
    internal static unsafe void InfoBoxSetParentWindowId(CDlgDravilixInfoBox* dialog, int iPerentWindowID)
    {
        *(int*)((nint)dialog + 4200) = iPerentWindowID;
    }

    internal static unsafe void InfoBoxOnButton32872Clicked(CDlgDravilixInfoBox* dialog)
    {
        // The owner window handle is read from 4224 as an int and widened. Zero means there is no
        // owner, and the click is dropped without any message.
        uint ownerWindow = (uint)(*(int*)((nint)dialog + 4224));
        if (ownerWindow != 0u)
        {
            // PostMessageW queues the message and returns without waiting. The receiver tells the
            // buttons apart by wParam, here 32872, and gets the parent ID from SetParentWindowId
            // in lParam.
            PostMessageW(ownerWindow, InfoBoxButtonMessage, 32872u, *(int*)((nint)dialog + 4200));
        }
    }

    /// <summary>
    /// Same pattern as the 32872 handler, but it reports 32877 in wParam.
    /// </summary>
    internal static unsafe void InfoBoxOnButton32877Clicked(CDlgDravilixInfoBox* dialog)
    {
        uint ownerWindow = (uint)(*(int*)((nint)dialog + 4224));
        if (ownerWindow != 0u)
        {
            PostMessageW(ownerWindow, InfoBoxButtonMessage, 32877u, *(int*)((nint)dialog + 4200));
        }
    }

    /// <summary>
    /// Same pattern, but it reports 32876.
    /// </summary>
    internal static unsafe void InfoBoxOnButton32876Clicked(CDlgDravilixInfoBox* dialog)
    {
        uint ownerWindow = (uint)(*(int*)((nint)dialog + 4224));
        if (ownerWindow != 0u)
        {
            PostMessageW(ownerWindow, InfoBoxButtonMessage, 32876u, *(int*)((nint)dialog + 4200));
        }
    }

    /// <summary>
    /// Same pattern, but it reports 32874.
    /// </summary>
    internal static unsafe void InfoBoxOnButton32874Clicked(CDlgDravilixInfoBox* dialog)
    {
        uint ownerWindow = (uint)(*(int*)((nint)dialog + 4224));
        if (ownerWindow != 0u)
        {
            PostMessageW(ownerWindow, InfoBoxButtonMessage, 32874u, *(int*)((nint)dialog + 4200));
        }
    }

    /// <summary>
    /// Same pattern, but it reports 32873.
    /// </summary>
    internal static unsafe void InfoBoxOnButton32873Clicked(CDlgDravilixInfoBox* dialog)
    {
        uint ownerWindow = (uint)(*(int*)((nint)dialog + 4224));
        if (ownerWindow != 0u)
        {
            PostMessageW(ownerWindow, InfoBoxButtonMessage, 32873u, *(int*)((nint)dialog + 4200));
        }
    }

    /// <summary>
    /// Same pattern, but it reports 32881.
    /// </summary>
    internal static unsafe void InfoBoxOnButton32881Clicked(CDlgDravilixInfoBox* dialog)
    {
        uint ownerWindow = (uint)(*(int*)((nint)dialog + 4224));
        if (ownerWindow != 0u)
        {
            PostMessageW(ownerWindow, InfoBoxButtonMessage, 32881u, *(int*)((nint)dialog + 4200));
        }
    }

    /// <summary>
    /// Same pattern, but it reports 32880.
    /// </summary>
    internal static unsafe void InfoBoxOnButton32880Clicked(CDlgDravilixInfoBox* dialog)
    {
        uint ownerWindow = (uint)(*(int*)((nint)dialog + 4224));
        if (ownerWindow != 0u)
        {
            PostMessageW(ownerWindow, InfoBoxButtonMessage, 32880u, *(int*)((nint)dialog + 4200));
        }
    }

    /// <summary>
    /// Same pattern, but it reports 32879.
    /// </summary>
    internal static unsafe void InfoBoxOnButton32879Clicked(CDlgDravilixInfoBox* dialog)
    {
        uint ownerWindow = (uint)(*(int*)((nint)dialog + 4224));
        if (ownerWindow != 0u)
        {
            PostMessageW(ownerWindow, InfoBoxButtonMessage, 32879u, *(int*)((nint)dialog + 4200));
        }
    }

    /// <summary>
    /// Same pattern, but it reports 32878.
    /// </summary>
    internal static unsafe void InfoBoxOnButton32878Clicked(CDlgDravilixInfoBox* dialog)
    {
        uint ownerWindow = (uint)(*(int*)((nint)dialog + 4224));
        if (ownerWindow != 0u)
        {
            PostMessageW(ownerWindow, InfoBoxButtonMessage, 32878u, *(int*)((nint)dialog + 4200));
        }
    }

    /// <summary>
    /// Empties the list by zeroing the head at 4, the fields at 8, 12 and 16, and the chain pointer
    /// at 20. The block chain is passed to FreeDataChain before its pointer is cleared.
    /// </summary>
    internal static unsafe void DataListRemoveAll(TDataList* list)
    {
        void* node = (void*)*(int*)((nint)list + 4);
        while (node != null)
        {
            node = (void*)*(int*)node;
        }

        *(int*)((nint)list + 12) = 0;
        *(int*)((nint)list + 16) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 4) = 0;
        // The chain pointer is cleared only after the free, so the list stops referring to the
        // released blocks.
        FreeDataChain(*(int*)((nint)list + 20));
        *(int*)((nint)list + 20) = 0;
    }

    // Writes or reads the raw pointer values of the array in chunks.
    internal static unsafe void SerializeButtonInfoPointers(CArchive* ar, ST_BUTTON_INFO** pElements, int nCount)
    {
        // A null array is accepted only with a zero count. With zero, both loops below are skipped
        // and nothing is written or read.
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }

        // The count is treated as unsigned so that the chunk comparisons and subtractions are
        // unsigned.
        uint remaining = (uint)nCount;
        ST_BUTTON_INFO** cursor = pElements;
        // The load bit in the archive's mode flags at offset 24 picks the direction: clear means
        // store, set means load.
        if ((*(int*)((nint)ar + 24) & CArchive.load) == 0)
        {
            while (remaining > 0u)
            {
                // Takes the smaller of the remaining count and the cap. For example, 1,000
                // elements go as one 4000-byte chunk, while 600,000,000 go as 536,870,911 and then
                // 63,129,089.
                uint chunk = remaining >= MaxPointersPerChunk ? MaxPointersPerChunk : remaining;
                ArchiveWrite(ar, cursor, chunk * 4u);
                remaining -= chunk;
                // Advances the cursor by the bytes just written, so the next chunk starts at the
                // next unwritten element.
                cursor = (ST_BUTTON_INFO**)((nint)cursor + (int)(chunk * 4u));
            }
        }
        else
        {
            while (remaining > 0u)
            {
                uint chunk = remaining >= MaxPointersPerChunk ? MaxPointersPerChunk : remaining;
                uint byteCount = chunk * 4u;
                // A short read means the archive ran out. It throws an end-of-file archive
                // exception, and slots past the last full chunk keep their earlier contents.
                if (ArchiveRead(ar, cursor, byteCount) != byteCount)
                {
                    AfxThrowArchiveException(CArchiveException.endOfFile, null);
                    return;
                }
                remaining -= chunk;
                // On load the values are written back into the caller's array, so it must already
                // hold nCount slots.
                cursor = (ST_BUTTON_INFO**)((nint)cursor + (int)byteCount);
            }
        }
    }

    /// <summary>
    /// Gives the runtime-class chain its parent, here the library's dialog class.
    /// </summary>
    internal static unsafe CRuntimeClass* InfoBoxGetBaseClass()
    {
        return GetBCGPDialogClass();
    }

    // =========================================================================
    // DlgShowReport
    // =========================================================================

    internal static unsafe void ShowReportDoDataExchange(CDlgShowReport* dialog, CDataExchange* pDX)
    {
        // Binds control ID 1182 to the control member at 5264.
        DDX_Control(pDX, 1182, (CWnd*)((nint)dialog + 5264));
    }

    internal static unsafe AFX_MSGMAP* ShowReportGetMessageMap(CDlgShowReport* dialog)
    {
        return ShowReportGetThisMessageMap();
    }

    /// <summary>
    /// Empty, so cancelling does not call the base handler from here.
    /// </summary>
    internal static unsafe void ShowReportOnCancel(CDlgShowReport* dialog)
    {
    }

    internal static unsafe void FailedItemsLogDetailStore(ST_FAILED_ITEMS_LOG_DETAIL* detail, CArchive* ar)
    {
        // Writes four strings at offsets 0, 4, 8 and 12, then int, int, long, long, int, int.
        // FailedItemsLogDetailLoad must read in exactly this order, or data written earlier is
        // misread.
        ArchiveStoreString(ar, (CString*)detail);
        ArchiveStoreString(ar, (CString*)((nint)detail + 4));
        ArchiveStoreString(ar, (CString*)((nint)detail + 8));
        ArchiveStoreString(ar, (CString*)((nint)detail + 12));
        ArchiveStoreValue(ar, *(int*)((nint)detail + 16));
        ArchiveStoreValue(ar, *(int*)((nint)detail + 20));
        // The fields at 24 and 32 are passed as long, so the long overload is used, unlike the int
        // fields around them.
        ArchiveStoreValue(ar, *(long*)((nint)detail + 24));
        ArchiveStoreValue(ar, *(long*)((nint)detail + 32));
        ArchiveStoreValue(ar, *(int*)((nint)detail + 40));
        ArchiveStoreValue(ar, *(int*)((nint)detail + 44));
    }

    internal static unsafe void FailedItemsLogDetailLoad(ST_FAILED_ITEMS_LOG_DETAIL* detail, CArchive* ar)
    {
        // Mirrors FailedItemsLogDetailStore field for field; any change to one must be made in the
        // other.
        ArchiveLoadString(ar, (CString*)detail);
        ArchiveLoadString(ar, (CString*)((nint)detail + 4));
        ArchiveLoadString(ar, (CString*)((nint)detail + 8));
        ArchiveLoadString(ar, (CString*)((nint)detail + 12));
        ArchiveLoadValue(ar, (int*)((nint)detail + 16));
        ArchiveLoadValue(ar, (int*)((nint)detail + 20));
        ArchiveLoadValue(ar, (long*)((nint)detail + 24));
        ArchiveLoadValue(ar, (long*)((nint)detail + 32));
        ArchiveLoadValue(ar, (int*)((nint)detail + 40));
        ArchiveLoadValue(ar, (int*)((nint)detail + 44));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FolderFailedItemsLogSerialize(ST_FOLDER_FAILED_ITEMS_LOG* log, CArchive* ar)
    {
        // Chooses store or load from the archive's load bit at offset 24. Both paths return false.
        if ((*(int*)((nint)ar + 24) & CArchive.load) == 0)
        {
            FolderFailedItemsLogStore(log, ar);
        }
        else
        {
            FolderFailedItemsLogLoad(log, ar);
        }
        return false;
    }

    internal static unsafe void* FailedItemsLogDetailScalarDelete(ST_FAILED_ITEMS_LOG_DETAIL* detail, uint flags)
    {
        // The destructor always runs. Only bit 0 of flags decides whether the 48-byte block is
        // also freed: flags 1 destroys and frees, flags 0 destroys and leaves the memory.
        FailedItemsLogDetailDestruct(detail);
        if ((flags & 1u) != 0u)
        {
            // 48 matches the record layout, whose last field is the int at 44.
            delete(detail, 48u);
        }
        return detail;
    }

    /// <summary>
    /// Same reset as DataListRemoveAll, applied to the failed-items log list.
    /// </summary>
    internal static unsafe void FailedItemsLogListRemoveAll(TFailedItemsLogList* list)
    {
        void* node = (void*)*(int*)((nint)list + 4);
        while (node != null)
        {
            node = (void*)*(int*)node;
        }

        *(int*)((nint)list + 12) = 0;
        *(int*)((nint)list + 16) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 4) = 0;
        FreeDataChain(*(int*)((nint)list + 20));
        *(int*)((nint)list + 20) = 0;
    }

    /// <summary>
    /// Same chunked scheme as SerializeButtonInfoPointers, applied to the log-detail pointer array.
    /// </summary>
    internal static unsafe void SerializeFailedItemsLogDetailPointers(CArchive* ar, ST_FAILED_ITEMS_LOG_DETAIL** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }

        uint remaining = (uint)nCount;
        ST_FAILED_ITEMS_LOG_DETAIL** cursor = pElements;
        if ((*(int*)((nint)ar + 24) & CArchive.load) == 0)
        {
            while (remaining > 0u)
            {
                uint chunk = remaining >= MaxPointersPerChunk ? MaxPointersPerChunk : remaining;
                ArchiveWrite(ar, cursor, chunk * 4u);
                remaining -= chunk;
                cursor = (ST_FAILED_ITEMS_LOG_DETAIL**)((nint)cursor + (int)(chunk * 4u));
            }
        }
        else
        {
            while (remaining > 0u)
            {
                uint chunk = remaining >= MaxPointersPerChunk ? MaxPointersPerChunk : remaining;
                uint byteCount = chunk * 4u;
                if (ArchiveRead(ar, cursor, byteCount) != byteCount)
                {
                    AfxThrowArchiveException(CArchiveException.endOfFile, null);
                    return;
                }
                remaining -= chunk;
                cursor = (ST_FAILED_ITEMS_LOG_DETAIL**)((nint)cursor + (int)byteCount);
            }
        }
    }

    /// <summary>
    /// Same field order and widths as the log-detail record: four strings, then int, int, long,
    /// long, int, int.
    /// </summary>
    internal static unsafe void FailedItemsPathDetailStore(ST_FAILED_ITEMS_PATH_DETAIL* detail, CArchive* ar)
    {
        ArchiveStoreString(ar, (CString*)detail);
        ArchiveStoreString(ar, (CString*)((nint)detail + 4));
        ArchiveStoreString(ar, (CString*)((nint)detail + 8));
        ArchiveStoreString(ar, (CString*)((nint)detail + 12));
        ArchiveStoreValue(ar, *(int*)((nint)detail + 16));
        ArchiveStoreValue(ar, *(int*)((nint)detail + 20));
        ArchiveStoreValue(ar, *(long*)((nint)detail + 24));
        ArchiveStoreValue(ar, *(long*)((nint)detail + 32));
        ArchiveStoreValue(ar, *(int*)((nint)detail + 40));
        ArchiveStoreValue(ar, *(int*)((nint)detail + 44));
    }

    /// <summary>
    /// Must read in exactly the order that FailedItemsPathDetailStore writes.
    /// </summary>
    internal static unsafe void FailedItemsPathDetailLoad(ST_FAILED_ITEMS_PATH_DETAIL* detail, CArchive* ar)
    {
        ArchiveLoadString(ar, (CString*)detail);
        ArchiveLoadString(ar, (CString*)((nint)detail + 4));
        ArchiveLoadString(ar, (CString*)((nint)detail + 8));
        ArchiveLoadString(ar, (CString*)((nint)detail + 12));
        ArchiveLoadValue(ar, (int*)((nint)detail + 16));
        ArchiveLoadValue(ar, (int*)((nint)detail + 20));
        ArchiveLoadValue(ar, (long*)((nint)detail + 24));
        ArchiveLoadValue(ar, (long*)((nint)detail + 32));
        ArchiveLoadValue(ar, (int*)((nint)detail + 40));
        ArchiveLoadValue(ar, (int*)((nint)detail + 44));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool FailedItemsPathsSerialize(ST_FAILED_ITEMS_PATHS* paths, CArchive* ar)
    {
        // Chooses store or load by the archive's load bit. Both paths return false.
        if ((*(int*)((nint)ar + 24) & CArchive.load) == 0)
        {
            FailedItemsPathsStore(paths, ar);
        }
        else
        {
            FailedItemsPathsLoad(paths, ar);
        }
        return false;
    }

    internal static unsafe void* FailedItemsPathDetailScalarDelete(ST_FAILED_ITEMS_PATH_DETAIL* detail, uint flags)
    {
        // Bit 0 of flags decides whether the 48-byte block is freed after destruction.
        FailedItemsPathDetailDestruct(detail);
        if ((flags & 1u) != 0u)
        {
            delete(detail, 48u);
        }
        return detail;
    }

    /// <summary>
    /// Same reset as DataListRemoveAll, applied to the path list.
    /// </summary>
    internal static unsafe void FailedItemsPathListRemoveAll(TFailedItemsPathList* list)
    {
        void* node = (void*)*(int*)((nint)list + 4);
        while (node != null)
        {
            node = (void*)*(int*)node;
        }

        *(int*)((nint)list + 12) = 0;
        *(int*)((nint)list + 16) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 4) = 0;
        FreeDataChain(*(int*)((nint)list + 20));
        *(int*)((nint)list + 20) = 0;
    }

    /// <summary>
    /// Same chunked scheme as SerializeButtonInfoPointers, applied to the path-detail pointer
    /// array.
    /// </summary>
    internal static unsafe void SerializeFailedItemsPathDetailPointers(CArchive* ar, ST_FAILED_ITEMS_PATH_DETAIL** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }

        uint remaining = (uint)nCount;
        ST_FAILED_ITEMS_PATH_DETAIL** cursor = pElements;
        if ((*(int*)((nint)ar + 24) & CArchive.load) == 0)
        {
            while (remaining > 0u)
            {
                uint chunk = remaining >= MaxPointersPerChunk ? MaxPointersPerChunk : remaining;
                ArchiveWrite(ar, cursor, chunk * 4u);
                remaining -= chunk;
                cursor = (ST_FAILED_ITEMS_PATH_DETAIL**)((nint)cursor + (int)(chunk * 4u));
            }
        }
        else
        {
            while (remaining > 0u)
            {
                uint chunk = remaining >= MaxPointersPerChunk ? MaxPointersPerChunk : remaining;
                uint byteCount = chunk * 4u;
                if (ArchiveRead(ar, cursor, byteCount) != byteCount)
                {
                    AfxThrowArchiveException(CArchiveException.endOfFile, null);
                    return;
                }
                remaining -= chunk;
                cursor = (ST_FAILED_ITEMS_PATH_DETAIL**)((nint)cursor + (int)byteCount);
            }
        }
    }

    internal static unsafe CRuntimeClass* ShowReportGetBaseClass()
    {
        // Parent class for the report dialog's runtime-class chain.
        return GetReportDialogBaseClass();
    }

    // =========================================================================
    // DlgToolBox
    // =========================================================================

    internal static unsafe void ToolBoxDoDataExchange(CDlgToolBox* dialog, CDataExchange* pDX)
    {
        // Five tool-box controls, bound at offsets 2880 bytes apart starting at 4168.
        DDX_Control(pDX, 32869, (CWnd*)((nint)dialog + 4168));
        DDX_Control(pDX, 32870, (CWnd*)((nint)dialog + 7048));
        DDX_Control(pDX, 32871, (CWnd*)((nint)dialog + 9928));
        DDX_Control(pDX, 32872, (CWnd*)((nint)dialog + 12808));
        DDX_Control(pDX, 32873, (CWnd*)((nint)dialog + 15688));
    }

    internal static unsafe AFX_MSGMAP* ToolBoxGetMessageMap(CDlgToolBox* dialog)
    {
        return ToolBoxGetThisMessageMap();
    }

    /// <summary>
    /// Empty, so OK handling does not reach the base dialog from here.
    /// </summary>
    internal static unsafe void ToolBoxOnOK(CDlgToolBox* dialog)
    {
    }

    internal static unsafe void ToolBoxOnCancel(CDlgToolBox* dialog)
    {
    }

    // =========================================================================
    // DlgTopLeftBackupJobDeshboard
    // =========================================================================

    internal static unsafe CObject* TopLeftBackupJobDashboardCreateObject()
    {
        // Allocates the object's full 8984 bytes before construction. A null allocation gives a
        // null object instead of a constructor call.
        CDlgTopLeftBackupJobDeshboard* dashboard = (CDlgTopLeftBackupJobDeshboard*)@new(8984u);
        if (dashboard == null)
        {
            return null;
        }

        try
        {
            // Construction runs inside try so that a throwing constructor cannot leak the raw
            // block.
            return (CObject*)ConstructTopLeftBackupJobDashboard(dashboard);
        }
        catch
        {
            // Frees the unconstructed memory and then rethrows, so the caller still sees the
            // original exception.
            delete(dashboard);
            throw;
        }
    }

    internal static unsafe CRuntimeClass* TopLeftBackupJobDashboardGetBaseClass()
    {
        return GetViewBaseClass();
    }

    /// <summary>
    /// Exchanges no data; nothing is bound for this view.
    /// </summary>
    internal static unsafe void TopLeftBackupJobDashboardDoDataExchange(CDlgTopLeftBackupJobDeshboard* dashboard, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* TopLeftBackupJobDashboardGetMessageMap(CDlgTopLeftBackupJobDeshboard* dashboard)
    {
        // Returns the static message map; the instance is not used.
        return TopLeftBackupJobDashboardGetThisMessageMap();
    }

    internal static unsafe void TopLeftBackupJobDashboardSetCalledFromOutside(CDlgTopLeftBackupJobDeshboard* dashboard, [MarshalAs(UnmanagedType.U1)] bool bFromOutside)
    {
        // The field at 1568 holds either a timer ID or a marker value. A marker of -2 is cleared
        // only when the call comes from outside, and -1 only when it does not. For example, -2
        // with bFromOutside true becomes 0 and starts the timer, while -1 with true stays -1 and
        // starts nothing.
        if (*(int*)((nint)dashboard + 1568) == -2 && bFromOutside)
        {
            *(int*)((nint)dashboard + 1568) = 0;
        }

        if (*(int*)((nint)dashboard + 1568) == -1 && !bFromOutside)
        {
            *(int*)((nint)dashboard + 1568) = 0;
        }

        // A timer starts only when the field is 0. An existing timer ID therefore blocks a second
        // timer, and the returned ID replaces the 0.
        if (*(int*)((nint)dashboard + 1568) == 0)
        {
            *(int*)((nint)dashboard + 1568) = (int)SetTimer(*(int*)((nint)dashboard + 32), 1002u, 100u, 0);
        }
    }

    internal static unsafe void TopLeftBackupJobDashboardOnSize(CDlgTopLeftBackupJobDeshboard* dashboard, uint nType, int cx, int cy)
    {
        // The byte at 8976 gates resizing. Until it is set, size messages leave the child
        // untouched.
        if (*(byte*)((nint)dashboard + 8976) != 0)
        {
            CWnd* child = (CWnd*)((nint)dashboard + 1576);
            // The int at offset 32 of the embedded child must be nonzero, so the child window has
            // to be created before it is moved.
            if (child != null && *(int*)((nint)child + 32) != 0)
            {
                // Makes the child fill the new client size and asks for a repaint (last argument
                // 1).
                MoveWindow(child, 0, 0, cx, cy, 1);
            }
        }
    }

    internal static unsafe int TopLeftBackupJobDashboardOnUserMessage(CDlgTopLeftBackupJobDeshboard* dashboard, uint wParam, int lParam)
    {
        // Returns 0 for every message and does nothing else.
        return 0;
    }

    internal static unsafe CRuntimeClass* DashboardDialogGetBaseClass()
    {
        return GetBCGPDialogClass();
    }

    // =========================================================================
    // DlgUpdateLicense
    // =========================================================================

    internal static unsafe void UpdateLicenseDoDataExchange(CDlgUpdateLicense* dialog, CDataExchange* pDX)
    {
        // DDX_Text copies in the direction that pDX sets, control to string or string to control.
        // The three strings lie 4 bytes apart at 9080 to 9088.
        DDX_Text(pDX, 1144, (CString*)((nint)dialog + 9080));
        DDX_Text(pDX, 1147, (CString*)((nint)dialog + 9084));
        DDX_Text(pDX, 1149, (CString*)((nint)dialog + 9088));
        DDX_Control(pDX, 1082, (CWnd*)((nint)dialog + 5736));
        DDX_Control(pDX, 1138, (CWnd*)((nint)dialog + 6208));
    }

    internal static unsafe AFX_MSGMAP* UpdateLicenseGetMessageMap(CDlgUpdateLicense* dialog)
    {
        return UpdateLicenseGetThisMessageMap();
    }

    internal static unsafe void UpdateLicenseForwardToBase(CDlgUpdateLicense* dialog)
    {
        // Hands the call straight to the base dialog's default handler.
        BCGPDialogDefaultHandler((CBCGPDialog*)dialog);
    }

    internal static unsafe CRuntimeClass* UpdateLicenseGetBaseClass()
    {
        return GetBCGPDialogClass();
    }

    internal static unsafe void UpdateOnlineLicenseDoDataExchange(CDlgUpdateOnlineLicense* dialog, CDataExchange* pDX)
    {
        // Three text fields bound to the consecutive strings at 12592 to 12600, and one control at
        // 12656.
        DDX_Text(pDX, 1141, (CString*)((nint)dialog + 12592));
        DDX_Text(pDX, 1147, (CString*)((nint)dialog + 12596));
        DDX_Text(pDX, 1149, (CString*)((nint)dialog + 12600));
        DDX_Control(pDX, 1079, (CWnd*)((nint)dialog + 12656));
    }

    internal static unsafe AFX_MSGMAP* UpdateOnlineLicenseGetMessageMap(CDlgUpdateOnlineLicense* dialog)
    {
        return UpdateOnlineLicenseGetThisMessageMap();
    }

    // Waits while the state value is 2 and returns the state it ends with.
    internal static unsafe int UpdateOnlineLicenseWaitWhileBusy(CDlgUpdateOnlineLicense* dialog)
    {
        // Counts the passes so that one in every five skips the sleep.
        int spinCount = 0;

        int state = *(int*)((nint)dialog + 5264);
        while (state == 2)
        {
            spinCount = spinCount + 1;
            // On the fifth pass the counter resets and the loop checks again at once. The other
            // four passes sleep 10 ms, so five passes take about 40 ms.
            if (spinCount == 5)
            {
                spinCount = 0;
            }
            else
            {
                Sleep(10u);
            }
            // The state is read again on each pass. The first value other than 2 ends the loop and
            // is returned.
            state = *(int*)((nint)dialog + 5264);
        }

        return state;
    }

    internal static unsafe void LicenceAutoSelectCsvReleaseText(CDravilixLicenceAutoSelectCSV* selector)
    {
        // Releases the string member at offset 20.
        CString.Release((CString*)((nint)selector + 20));
    }

    internal static unsafe uint threedOnlineLicenceUpdate(void* p)
    {
        // The three stages run in this order on the same dialog object before the wait.
        UpdateOnlineLicenseFirstStage((CDlgUpdateOnlineLicense*)p);
        UpdateOnlineLicenseSecondStage((CDlgUpdateOnlineLicense*)p);
        UpdateOnlineLicenseThirdStage((CDlgUpdateOnlineLicense*)p);
        // Blocks until the state at 5264 leaves 2, so the completion message is not sent while
        // that state still reads busy.
        UpdateOnlineLicenseWaitWhileBusy((CDlgUpdateOnlineLicense*)p);
        // Notifies the window whose handle is stored at offset 32. Its handler must not assume the
        // thread has already exited.
        PostMessageW(*(int*)((nint)p + 32), OnlineLicenceUpdatedMessage, 0u, 0);
        // Thread exit code, always 0.
        return 0u;
    }

    // =========================================================================
    // ExportGriedDataInHTMLFile
    // =========================================================================

    internal static unsafe void ExportGridDataHandleRow(CExportGriedDataInHTMLFile* exporter, int iRowNo)
    {
        // Passes the row number to the grid embedded at offset 12.
        GridHandleRow((CDravilixGrid*)((nint)exporter + 12), iRowNo);
    }

    internal static unsafe void RowItemsRemoveAll(TRowItemsEnum* list)
    {
        // Walks the list through each node's first field, the next pointer.
        void* node = (void*)*(int*)((nint)list + 4);
        while (node != null)
        {
            // Each node's string at offset 8 is released while the node memory is still valid. The
            // chain is freed only after the walk.
            CString.Release((CString*)((nint)node + 8));
            node = (void*)*(int*)node;
        }

        *(int*)((nint)list + 12) = 0;
        *(int*)((nint)list + 16) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 4) = 0;
        // The chain is freed after every string is released; reversing the order would read
        // released memory.
        FreeDataChain(*(int*)((nint)list + 20));
        *(int*)((nint)list + 20) = 0;
    }

    // =========================================================================
    // MainFrame
    // =========================================================================

    internal static unsafe uint MainFrameGetStoredWindow(CFrameWnd* frame)
    {
        // Returns the int stored at 212, widened to uint.
        return (uint)(*(int*)((nint)frame + 212));
    }

    internal static unsafe AFX_MSGMAP* LeftToolBoxPaneGetMessageMap(CLeftToolBoxPane* pane)
    {
        // Returns the static message map; the pane instance is not used.
        return LeftToolBoxPaneGetThisMessageMap();
    }

    internal static unsafe void LeftToolBoxPaneOnSelectPage(CLeftToolBoxPane* pane, int nPage)
    {
    }

    internal static unsafe CObject* MainFrameCreateObject()
    {
        // Allocates 13120 bytes; a null allocation returns null without construction.
        CMainFrame* frame = (CMainFrame*)@new(13120u);
        if (frame == null)
        {
            return null;
        }

        try
        {
            return (CObject*)ConstructMainFrame(frame);
        }
        catch
        {
            // Frees the block if the constructor throws, then rethrows.
            delete(frame);
            throw;
        }
    }

    internal static unsafe CRuntimeClass* MainFrameGetBaseClass()
    {
        // Parent class for the frame's runtime-class chain.
        return GetBCGPFrameWndClass();
    }

    internal static unsafe AFX_MSGMAP* MainFrameGetMessageMap(CMainFrame* frame)
    {
        return MainFrameGetThisMessageMap();
    }

    internal static unsafe int MainFramePreCreateWindow(CMainFrame* frame, tagCREATESTRUCTW* cs)
    {
        // Turns any nonzero base result into 1 and zero into 0.
        if (BCGPFrameWndPreCreateWindow((CBCGPFrameWnd*)frame, cs) != 0)
        {
            return 1;
        }
        return 0;
    }

    internal static unsafe int MainFrameOnInfoBoxButton(CMainFrame* frame, uint wParam, int lParam)
    {
        // Returns 0 for every info-box button message.
        return 0;
    }

    /// <summary>
    /// Stores the view pointer as a 32-bit int at 1240. Nothing here frees or changes the view.
    /// </summary>
    internal static unsafe void MainFrameSetView(CMainFrame* frame, CDravilixExchangeMigratorView* pView)
    {
        *(int*)((nint)frame + 1240) = (int)pView;
    }

    internal static unsafe void MainFrameSelectPage(CMainFrame* frame, int nPage, int nIndex)
    {
    }

    internal static unsafe void MainFrameOnCommandA(CMainFrame* frame)
    {
    }

    internal static unsafe void MainFrameOnCommandB(CMainFrame* frame)
    {
    }

    internal static unsafe void MainFrameOnCommandC(CMainFrame* frame)
    {
    }

    internal static unsafe void MainFrameOnCommandD(CMainFrame* frame)
    {
    }

    // =========================================================================
    // CRefreshBackupDirectoryThread
    // =========================================================================

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RefreshThreadIsRunning(CRefreshBackupDirectoryThread* thread)
    {
        // The byte at 52 is the running flag that RefreshThreadRun sets and clears.
        return *(byte*)((nint)thread + 52) != 0;
    }

    /// <summary>
    /// Writes the flag directly, without the checks that RefreshThreadRun makes.
    /// </summary>
    internal static unsafe void RefreshThreadSetRunning(CRefreshBackupDirectoryThread* thread, [MarshalAs(UnmanagedType.U1)] bool bIsRunning)
    {
        *(bool*)((nint)thread + 52) = bIsRunning;
    }

    // Requests the stop and waits for the thread to end.
    internal static unsafe void RefreshThreadStop(CRefreshBackupDirectoryThread* thread)
    {
        *(sbyte*)((nint)thread + 16) = 1;
        // The stop byte at 16 is set before the wait, so the worker can see it through
        // RefreshThreadIsStopRequested while it is being waited on.
        RefreshThreadWaitForExit(thread);
    }

    internal static unsafe void RefreshThreadWaitForExit(CRefreshBackupDirectoryThread* thread)
    {
        // A zero handle at 56 means there is no thread to wait for, so the call returns at once.
        if (*(int*)((nint)thread + 56) != 0)
        {
            do
            {
                // Calls PumpPendingMessages before each 200 ms wait and repeats until
                // WaitForHandle reports true.
                PumpPendingMessages(thread);
            } while (!WaitForHandle(*(int*)((nint)thread + 56), 200));
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RefreshThreadRun(CRefreshBackupDirectoryThread* thread)
    {
        // Returns false at once if a run is already in progress, so Execute is not entered twice
        // on this object.
        if (*(byte*)((nint)thread + 52) == 1)
        {
            return false;
        }

        // The first int of the object is used as the window handle. Zero makes the run fail
        // without touching the running flag.
        uint windowHandle = (uint)(*(int*)thread);
        if (windowHandle == 0u)
        {
            return false;
        }

        *(sbyte*)((nint)thread + 52) = 1;
        // The running flag at 52 is 1 only while Execute runs, and it is reset to 0 afterwards
        // with Execute's result passed through.
        bool result = RefreshThreadExecute(thread, windowHandle);
        *(sbyte*)((nint)thread + 52) = 0;
        return result;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RefreshThreadIsStopRequested(CRefreshBackupDirectoryThread* thread)
    {
        // Reads the stop byte that RefreshThreadStop sets.
        return *(byte*)((nint)thread + 16) != 0;
    }

    // =========================================================================
    // CSCSingleThreadLock / CEvent
    // =========================================================================

    internal static unsafe void SingleThreadLockLock(CSCSingleThreadLock* threadLock)
    {
        // Waits up to 1000 ms on the handle at offset 16.
        uint waitResult = WaitForLockObject(*(int*)((nint)threadLock + 16), 1000u, 0, 0u);
        // Only a timeout repeats the wait. Any other result leaves the loop and records the owner.
        while (waitResult == WAIT_TIMEOUT)
        {
            // The pause between attempts is the interval stored at offset 24.
            Sleep((uint)(*(int*)((nint)threadLock + 24)));
            waitResult = WaitForLockObject(*(int*)((nint)threadLock + 16), 1000u, 0, 0u);
        }

        SingleThreadLockSetOwner(threadLock);
    }

    internal static unsafe void SingleThreadLockUnlock(CSCSingleThreadLock* threadLock)
    {
        // Forwards to the release routine, which undoes the owner recorded by
        // SingleThreadLockLock.
        SingleThreadLockRelease(threadLock);
    }

    internal static unsafe int EventReset(CEvent* ev)
    {
        // Resets the event handle stored at offset 4. A nonzero return means success.
        return ResetEvent(*(int*)((nint)ev + 4));
    }

    internal static unsafe int EventSet(CEvent* ev)
    {
        // Signals the event handle at offset 4. A nonzero return means success.
        return SetEvent(*(int*)((nint)ev + 4));
    }

    // =========================================================================
    // Application
    // =========================================================================

    internal static unsafe AFX_MSGMAP* AppGetMessageMap(CDravilixExchangeMigratorApp* app)
    {
        return AppGetThisMessageMap();
    }

    internal static unsafe int AppExitInstance(CDravilixExchangeMigratorApp* app)
    {
        // Forwards to the base application's exit routine and returns its exit code.
        return BCGPWinAppExitInstance((CBCGPWinApp*)app);
    }

    internal static unsafe void AboutDlgDoDataExchange(CAboutDlg* dialog, CDataExchange* pDX)
    {
        // Binds control ID 1041 to the member at 4160.
        DDX_Control(pDX, 1041, (CWnd*)((nint)dialog + 4160));
    }

    internal static unsafe AFX_MSGMAP* AboutDlgGetMessageMap(CAboutDlg* dialog)
    {
        return AboutDlgGetThisMessageMap();
    }

    internal static unsafe void AppWinHelp(CDravilixExchangeMigratorApp* app, uint dwData, uint nCmd)
    {
        // Passes the help request to the base application unchanged.
        WinAppWinHelp((CWinApp*)app, dwData, nCmd);
    }

    internal static unsafe uint AppGetApplicationRecoveryPingInterval(CWinApp* app)
    {
        // Recovery ping interval in milliseconds, fixed at 5000.
        return 5000u;
    }

    internal static unsafe void* AppGetApplicationRecoveryParameter(CWinApp* app)
    {
        // No recovery parameter is supplied.
        return null;
    }

    internal static unsafe uint AppGetApplicationRestartFlags(CWinApp* app)
    {
        // No restart flags are set.
        return 0u;
    }

    internal static unsafe int AppRestoreAutosavedFilesAtRestart(CWinApp* app)
    {
        // Each of these six tests masks one bit of the flags at 172 and returns the bit's own
        // value, not 1. Here bit 32 set returns 32, which callers treat as true.
        return *(int*)((nint)app + 172) & 32;
    }

    internal static unsafe int AppReopenPreviousFilesAtRestart(CWinApp* app)
    {
        // Tests bit 16.
        return *(int*)((nint)app + 172) & 16;
    }

    internal static unsafe int AppSupportsAutosaveAtInterval(CWinApp* app)
    {
        // Tests bit 8.
        return *(int*)((nint)app + 172) & 8;
    }

    internal static unsafe int AppSupportsAutosaveAtRestart(CWinApp* app)
    {
        // Tests bit 4.
        return *(int*)((nint)app + 172) & 4;
    }

    internal static unsafe int AppSupportsApplicationRecovery(CWinApp* app)
    {
        // Tests bit 2.
        return *(int*)((nint)app + 172) & 2;
    }

    internal static unsafe int AppSupportsRestartManager(CWinApp* app)
    {
        // Tests bit 1.
        return *(int*)((nint)app + 172) & 1;
    }

    // =========================================================================
    // Document
    // =========================================================================

    internal static unsafe CRuntimeClass* DocGetBaseClass()
    {
        return GetDocumentBaseClass();
    }

    internal static unsafe int DocOnNewDocument(CDravilixExchangeMigratorDoc* doc)
    {
        // Returns 1 when the base new-document step succeeds and 0 otherwise.
        if (DocumentOnNewDocument((CDocument*)doc) != 0)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Writes and reads nothing, so archives of this document carry no data from here.
    /// </summary>
    internal static unsafe void DocSerialize(CDravilixExchangeMigratorDoc* doc, CArchive* ar)
    {
    }

    internal static unsafe void DocumentHandlerA(CDocument* doc)
    {
    }

    internal static unsafe void DocumentHandlerB(CDocument* doc)
    {
    }

    internal static unsafe void DocumentHandlerC(CDocument* doc)
    {
    }

    internal static unsafe void DocumentHandlerD(CDocument* doc)
    {
    }

    internal static unsafe void DocumentHandlerE(CDocument* doc)
    {
    }

    /// <summary>
    /// The modified flag is the int at 72; DocumentIsModified reads the same field.
    /// </summary>
    internal static unsafe void DocumentSetModifiedFlag(CDocument* doc, int bModified)
    {
        *(int*)((nint)doc + 72) = bModified;
    }

    internal static unsafe int DocumentIsModified(CDocument* doc)
    {
        return *(int*)((nint)doc + 72);
    }

    internal static unsafe void DocumentHandlerF(CDocument* doc)
    {
    }

    internal static unsafe void* DocumentAdapterGetDocument(CDocument.CDocumentAdapter* adapter)
    {
        // Returns the document pointer stored at offset 8 of the adapter.
        return (void*)*(int*)((nint)adapter + 8);
    }

    // =========================================================================
    // DemoTab
    // =========================================================================

    internal static unsafe void DemoTabOnSetColor(CDemoTab* tab, uint clr)
    {
    }

    /// <summary>
    /// The first flag wins: a nonzero value at 35016 gives 25 even if 35020 is also set. With
    /// neither flag set, the base tab height is used.
    /// </summary>
    internal static unsafe int DemoTabGetTabsHeight(CDemoTab* tab)
    {
        if (*(int*)((nint)tab + 35016) != 0)
        {
            return 25;
        }

        if (*(int*)((nint)tab + 35020) != 0)
        {
            return 12;
        }

        return BCGPBaseTabWndGetTabsHeight((CBCGPBaseTabWnd*)tab);
    }

    // =========================================================================
    // View
    // =========================================================================

    internal static unsafe CObject* ViewCreateObject()
    {
        // Allocates 36624 bytes; a null allocation returns null without construction.
        CDravilixExchangeMigratorView* view = (CDravilixExchangeMigratorView*)@new(36624u);
        if (view == null)
        {
            return null;
        }

        try
        {
            return (CObject*)ConstructView(view);
        }
        catch
        {
            // Frees the block if the constructor throws, then rethrows.
            delete(view);
            throw;
        }
    }

    internal static unsafe CRuntimeClass* ViewGetBaseClass()
    {
        return GetViewBaseClass();
    }

    internal static unsafe AFX_MSGMAP* ViewGetMessageMap(CDravilixExchangeMigratorView* view)
    {
        return ViewGetThisMessageMap();
    }

    internal static unsafe int ViewPreCreateWindow(CDravilixExchangeMigratorView* view, tagCREATESTRUCTW* cs)
    {
        // Returns the base view's result unchanged.
        return ViewBasePreCreateWindow((CView*)view, cs);
    }

    internal static unsafe void ViewOnDraw(CDravilixExchangeMigratorView* view, CDC* pDC)
    {
    }

    internal static unsafe int ViewOnUserMessageA(CDravilixExchangeMigratorView* view, uint wParam, int lParam)
    {
        // Returns 0 and does nothing.
        return 0;
    }

    internal static unsafe int ViewOnUserMessageB(CDravilixExchangeMigratorView* view, uint wParam, int lParam)
    {
        // Returns 0 and does nothing.
        return 0;
    }

    internal static unsafe void ViewOnContextMenu(CDravilixExchangeMigratorView* view, CWnd* pWnd, CPoint point)
    {
    }

    internal static unsafe void ViewOnSize(CDravilixExchangeMigratorView* view, uint nType, int cx, int cy)
    {
        if (*(byte*)((nint)view + 1572) != 0)
        {
            // Leaves a 61-pixel band at the top and gives the rest to the child at 1576. For
            // example, cy = 600 places it at y 61 with height 539. The byte at 1572 must be set
            // first.
            MoveWindow((CWnd*)((nint)view + 1576), 0, 61, cx, cy - 61, 1);
        }
    }

    internal static unsafe int ViewOnUserMessageC(CDravilixExchangeMigratorView* view, uint wParam, int lParam)
    {
        // Returns 0 and does nothing.
        return 0;
    }

    internal static unsafe void ViewResetJobControls(CDravilixExchangeMigratorView* view, [MarshalAs(UnmanagedType.U1)] bool bIsPStop)
    {
        // Resets the three control groups in order, passing the same stop flag to each.
        ViewResetJobControlGroup1(view, bIsPStop);
        ViewResetJobControlGroup2(view, bIsPStop);
        ViewResetJobControlGroup3(view, bIsPStop);
    }

    // =========================================================================
    // DravilixImageButton
    // =========================================================================

    internal static unsafe CRuntimeClass* ImageButtonGetBaseClass()
    {
        // Parent class for the button's runtime-class chain.
        return GetBCGPButtonClass();
    }

    internal static unsafe AFX_MSGMAP* ImageButtonGetMessageMap(CDravilixImageButton* button)
    {
        // Returns the static message map; the button instance is not used.
        return ImageButtonGetThisMessageMap();
    }

    internal static unsafe void ImageButtonInitialize(CDravilixImageButton* button)
    {
        *(int*)((nint)button + 128) = 3;
        *(int*)((nint)button + 168) = 0;
        // The hand cursor is set between the two field writes. The int at 144 is set to 1 only
        // after the cursor call.
        SetMouseCursorHand((CBCGPButton*)button);
        *(int*)((nint)button + 144) = 1;
    }
}
