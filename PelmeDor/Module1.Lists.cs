/*
 * Native helpers for a 32-bit MFC desktop program, grouped under one partial class: object and
 * handle cleanup, heap temp buffers, archive storage of strings, job records and pointer arrays, a
 * check-box grid that can sort checked rows first, a tabbed job editor and a job-credential
 * dialog. Each helper reaches object state through fixed byte offsets and treats pointers and
 * handles as 4-byte ints, so every offset assumes the native layout and 32-bit pointers. Archive
 * helpers test bit 0 of the int at offset 24 of the archive: when clear they write, when set they
 * read. Record Store and Load pairs must visit fields in the same order, or reads of existing
 * archives go out of step.
 */
using System;
using System.Runtime.InteropServices;
using ATL;

internal partial class Module1
{
    /// <summary>
    /// HRESULT passed to AtlThrow when malloc returns null; AtlThrow maps this value to an MFC
    /// memory exception instead of an OLE exception.
    /// </summary>
    private const int HResultOutOfMemory = -2147024882;
    /// <summary>
    /// HRESULT passed to AtlThrow when AtlMultiply finds that a 32-bit product would overflow.
    /// </summary>
    private const int HResultArithmeticOverflow = -2147024362;

    /// <summary>
    /// Returns true only when both dates have status 0 at offset 8 and the first date is strictly
    /// later; if either status is nonzero the answer is false. Negative OLE dates count days
    /// backward while their fraction still counts time forward, so each value is first folded onto
    /// a single increasing scale before comparing.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool DateIsAfter(COleDateTime* self, COleDateTime* date)
    {
        // Offset 8 holds the status int that follows the 8-byte double date value; both statuses
        // must be zero for a comparison to happen.
        if (*(int*)((IntPtr)self + 8) == 0 && 0 == *(int*)((IntPtr)date + 8))
        {
            double right;
            double left = *(double*)self;
            double rightCeiling, rightValue, leftCeiling, leftValue;

            // Values above this small negative threshold are already on the increasing scale and
            // are used unchanged.
            if (left > -5.787037037037037e-06)
            {
                leftValue = left;
            }
            else
            {
                // Folding example: -1.25 has a ceiling of -1, so the value becomes -1 - (-1.25 -
                // -1) = -0.75. This places it after -1.0 and before 0, matching time order.
                leftCeiling = Math.Ceiling(left);
                leftValue = leftCeiling - (left - leftCeiling);
            }

            right = *(double*)date;
            if (right > -5.787037037037037e-06)
            {
                rightValue = right;
            }
            else
            {
                rightCeiling = Math.Ceiling(right);
                rightValue = rightCeiling - (right - rightCeiling);
            }

            // A strict greater-than, so two equal folded values report false.
            int greater;
            if (leftValue > rightValue)
            {
                greater = 1;
            }
            else
            {
                greater = 0;
            }

            return (byte)greater != 0;
        }

        return false;
    }

    /// <summary>
    /// Frees a native object through the native delete helper; no destructor work happens here.
    /// </summary>
    internal static unsafe void Object_Delete(void* pointer)
    {
        delete(pointer);
    }

    internal static unsafe void Object_Serialize(CObject* self, CArchive* ar)
    {
        // No operation
    }

    internal static unsafe void Object_AssertValid(CObject* self)
    {
        // No operation
    }

    internal static unsafe void Object_Dump(CObject* self, CDumpContext* dc)
    {
        // No operation
    }

    internal static unsafe void Object_Destruct(CObject* self)
    {
        // No operation
    }

    internal static unsafe void Exception_Destruct(CException* self)
    {
        // No operation
    }

    /// <summary>
    /// The handle lives in the first 4 bytes of the wrapper; zero means no handle was ever stored,
    /// and CloseHandle is skipped.
    /// </summary>
    internal static unsafe void Handle_Destruct(CHandle* self)
    {
        uint handle = (uint)(*(int*)self);
        if (handle != 0)
        {
            CloseHandle((void*)handle);
        }
    }

    /// <summary>
    /// Writes a wide string as a length prefix followed by its UTF-16 bytes. The flag 1 marks the
    /// string as Unicode, and the byte count is twice the character count; a 5-character string
    /// writes 10 bytes. Returns the same archive so calls can be chained.
    /// </summary>
    internal static unsafe CArchive* StoreString(CArchive* archive, CString* str)
    {
        AfxWriteStringLength(archive, (uint)GetLength(str), 1);
        Write(archive, GetString(str), (uint)(GetLength(str) << 1));
        return archive;
    }

    /// <summary>
    /// Allocates nBytes on the C heap and stores the pointer, as a 32-bit int, in the buffer's
    /// first field. A null result goes to AtlThrow with the out-of-memory HRESULT.
    /// </summary>
    internal static unsafe void TempBuffer_AllocateHeap(CTempBufferA* buffer, uint nBytes)
    {
        sbyte* memory = (sbyte*)malloc(nBytes);
        if (memory == null)
        {
            AtlThrow(HResultOutOfMemory);
        }

        *(int*)buffer = (int)memory;
    }

    internal static unsafe void TempBuffer_FreeHeap(CTempBufferA* buffer)
    {
        free((void*)*(int*)buffer);
    }

    /// <summary>
    /// The first field either points at the inline storage that starts 4 bytes into the buffer or
    /// at heap memory from TempBuffer_AllocateHeap. Only the heap case is freed, because the inline
    /// storage belongs to the buffer itself.
    /// </summary>
    internal static unsafe void TempBuffer_Destruct(CTempBufferA* buffer)
    {
        if (*(int*)buffer != (int)((IntPtr)buffer + 4))
        {
            TempBuffer_FreeHeap(buffer);
        }
    }

    /// <summary>
    /// Wide-character variant of the heap allocation above, with the same null check and the
    /// pointer stored in the first field.
    /// </summary>
    internal static unsafe void TempBuffer_AllocateHeap(CTempBufferW* buffer, uint nBytes)
    {
        char* memory = (char*)malloc(nBytes);
        if (memory == null)
        {
            AtlThrow(HResultOutOfMemory);
        }

        *(int*)buffer = (int)memory;
    }

    /// <summary>
    /// Multiplies in 64 bits so the true product is known before narrowing. Example: 65536 * 65536
    /// = 4294967296, which exceeds the 32-bit maximum, so AtlThrow receives the overflow HRESULT.
    /// Products up to 4294967295 are returned exactly.
    /// </summary>
    internal static uint AtlMultiply(uint tLeft, uint tRight)
    {
        ulong product = (ulong)tLeft * (ulong)tRight;
        uint result = default;
        if (product <= 4294967295)
        {
            result = (uint)product;
        }
        else
        {
            AtlThrow(HResultArithmeticOverflow);
        }
        return result;
    }

    internal static unsafe void TempBuffer_FreeHeap(CTempBufferW* buffer)
    {
        free((void*)*(int*)buffer);
    }

    internal static unsafe void TempBuffer_Destruct(CTempBufferW* buffer)
    {
        // Same inline-versus-heap test as the narrow buffer: memory is released only when the
        // pointer differs from the address 4 bytes into the buffer.
        if (*(int*)buffer != (int)((IntPtr)buffer + 4))
        {
            TempBuffer_FreeHeap(buffer);
        }
    }

    /// <summary>
    /// Turns an HRESULT into an MFC exception: out-of-memory becomes a memory exception, and any
    /// other code goes to AfxThrowOleException.
    /// </summary>
    internal static void AtlThrow(int hr)
    {
        if (hr == HResultOutOfMemory)
        {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }

    /// <summary>
    /// Its signature matches the .NET remote certificate validation callback. It accepts a server
    /// certificate only when the TLS layer reported no policy errors; any name mismatch, chain
    /// error or missing certificate rejects it.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool RemoteIMAPCertificateValidationHandler(object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
    }

    /// <summary>
    /// Stores the flag as a one-byte bool at offset 12 of the file object.
    /// </summary>
    internal static unsafe void FileLarge_SetDisplayMessage(CFileLarge* file, [MarshalAs(UnmanagedType.U1)] bool bDisplayMessage)
    {
        *(bool*)((IntPtr)file + 12) = bDisplayMessage;
    }

    /// <summary>
    /// Appends a column index to the DWORD array embedded at offset 24. The index passed to
    /// SetAtGrow is the array's current size, read 8 bytes into the array, so each call adds one
    /// element at the end.
    /// </summary>
    internal static unsafe void CSVFile_AddColumn(CDravilixCSVFileReadWrite* csvFile, int iCoulem)
    {
        SetAtGrow((CDWordArray*)((IntPtr)csvFile + 24), *(int*)((IntPtr)csvFile + 24 + 8), (uint)iCoulem);
    }

    /// <summary>
    /// Records one list-to-CSV column pairing in two int fields, at offsets 12 and 16. A later call
    /// overwrites the earlier pairing instead of adding a second one.
    /// </summary>
    internal static unsafe void CSVFile_SetColumnMap(CDravilixCSVFileReadWrite* csvFile, int iListCoulemNo, int iCSVCoulemNo)
    {
        *(int*)((IntPtr)csvFile + 12) = iListCoulemNo;
        *(int*)((IntPtr)csvFile + 16) = iCSVCoulemNo;
    }

    /// <summary>
    /// Stores the column index at offset 4 of the CSV object.
    /// </summary>
    internal static unsafe void CSVFile_SetMappingStatusColumn(CDravilixCSVFileReadWrite* csvFile, int iMappingStatusColumn)
    {
        *(int*)((IntPtr)csvFile + 4) = iMappingStatusColumn;
    }

    /// <summary>
    /// Releases whatever the variant holds through VariantClear; the same call serves both variant
    /// wrappers because each is cast to a raw VARIANT.
    /// </summary>
    internal static unsafe void Variant_Destruct(_variant_t* variant)
    {
        VariantClear((tagVARIANT*)variant);
    }

    internal static unsafe void Variant_Destruct(COleVariant* variant)
    {
        VariantClear((tagVARIANT*)variant);
    }

    /// <summary>
    /// Empties a pointer list in the CList layout: head at 4, tail at 8, count at 12, free list at
    /// 16 and block chain at 20. Node memory lives in the block chain, so clearing the fields and
    /// freeing that chain leaves an empty, reusable list.
    /// </summary>
    internal static unsafe void RemoveAllCsvLines(CList* list)
    {
        CList.CNode* node = (CList.CNode*)*(int*)((IntPtr)list + 4);
        if (node != null)
        {
            do
            {
                // The first field of each node is its next link; the walk ends at the tail, whose
                // next link is null.
                node = (CList.CNode*)*(int*)node;
            }
            while (node != null);
        }

        *(int*)((IntPtr)list + 12) = 0;
        *(int*)((IntPtr)list + 16) = 0;
        *(int*)((IntPtr)list + 8) = 0;
        *(int*)((IntPtr)list + 4) = 0;
        // Frees every node block in one call; the field is then zeroed so later additions start a
        // fresh chain instead of touching freed memory.
        FreeDataChain(*(int*)((IntPtr)list + 20));
        *(int*)((IntPtr)list + 20) = 0;
    }

    /// <summary>
    /// Stores or loads nCount raw 4-byte pointer values from a contiguous array, working in chunks.
    /// A nonzero count with a null array raises an invalid-argument exception, while a zero count
    /// does nothing in either direction. The values written are addresses, not line contents.
    /// </summary>
    internal static unsafe void SerializeCsvLines(CArchive* ar, ST_CSV_FILE_LINE_DATA** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }

        uint readRemaining, writeRemaining, readChunk;
        ST_CSV_FILE_LINE_DATA** readCursor;

        // Bit 0 of the archive mode at offset 24 selects the direction: clear means storing, set
        // means loading.
        if ((*(int*)((IntPtr)ar + 24) & 1) == 0)
        {
            writeRemaining = (uint)nCount;
            uint writeChunk;
            ST_CSV_FILE_LINE_DATA** writeCursor = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    int limited;
                    // Caps each chunk at 536870911 elements, so the byte count 536870911 * 4 =
                    // 2147483644 fits both the uint length and the int cast used to advance the
                    // cursor.
                    if (writeRemaining >= 536870911)
                    {
                        limited = 536870911;
                    }
                    else
                    {
                        limited = (int)writeRemaining;
                    }

                    writeChunk = (uint)limited;
                    Write(ar, writeCursor, writeChunk * 4);
                    writeRemaining -= writeChunk;
                    writeCursor = (ST_CSV_FILE_LINE_DATA**)((IntPtr)writeCursor + (int)(writeChunk * 4));
                } while (writeRemaining > 0);
            }
        }
        else
        {
            readRemaining = (uint)nCount;
            readCursor = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    int limited;
                    if (readRemaining >= 536870911)
                    {
                        limited = 536870911;
                    }
                    else
                    {
                        limited = (int)readRemaining;
                    }

                    readChunk = (uint)limited;
                    uint byteCount = readChunk * 4;
                    // A short read means the archive ended before nCount pointers were loaded, so
                    // an end-of-file archive exception is raised and the rest of the array is left
                    // untouched.
                    if (Read(ar, readCursor, byteCount) != byteCount)
                    {
                        AfxThrowArchiveException(CArchiveException.endOfFile, 0);
                        return;
                    }

                    readRemaining -= readChunk;
                    readCursor = (ST_CSV_FILE_LINE_DATA**)((IntPtr)readCursor + (int)(readChunk * 4));
                } while (readRemaining > 0);
            }
        }
    }

    /// <summary>
    /// Closes the handle kept at offset 4 when it is nonzero.
    /// </summary>
    internal static unsafe void SingleInstance_Destruct(CSingleInstanceApp* app)
    {
        uint handle = (uint)(*(int*)((IntPtr)app + 4));
        if (handle != 0)
        {
            CloseHandle(*(void**)&handle);
        }
    }

    /// <summary>
    /// Offset 0 holds a saved error code; a match with ERROR_ALREADY_EXISTS returns 1, any other
    /// value returns 0.
    /// </summary>
    internal static unsafe int SingleInstance_AlreadyExists(CSingleInstanceApp* app)
    {
        return *(int*)app == ERROR_ALREADY_EXISTS ? 1 : 0;
    }

    /// <summary>
    /// Flips a row's check box; any nonzero current state becomes 0 and 0 becomes 1. The new state
    /// is also kept at offset 7312, written between the auh and auf calls, so auf runs after the
    /// field holds the latest value.
    /// </summary>
    internal static unsafe void CheckBoxGrid_OnRowCheckBoxClick(CCheckBoxBCGPGridCtrl* grid, CBCGPGridRow* pRow)
    {
        int newState = GetCheck(pRow) == 0 ? 1 : 0;
        SetCheck(pRow, newState);
        
        auh(grid);

        *(int*)((IntPtr)grid + 7312) = newState;
        auf(grid);
    }

    /// <summary>
    /// Runs the base grid's selection handling first, then calls auf on the grid.
    /// </summary>
    internal static unsafe void CheckBoxGrid_OnSelChanged(CCheckBoxBCGPGridCtrl* grid, CBCGPGridRange* range, int bSelect)
    {
        OnSelChanged((CBCGPGridCtrl*)grid, range, bSelect);
        auf(grid);
    }

    /// <summary>
    /// Sets every row to iState and saves the row count at offset 7316. Rows that GetRow returns as
    /// null are skipped, and an empty grid leaves every row untouched.
    /// </summary>
    internal static unsafe void CheckBoxGrid_CheckAll(CCheckBoxBCGPGridCtrl* grid, int iState)
    {
        int index;
        int rowCount = GetRowCount((CBCGPGridCtrl*)grid, 0);
        *(int*)((IntPtr)grid + 7316) = rowCount;
        index = 0;
        if (0 < rowCount)
        {
            do
            {
                CBCGPGridRow* row = GetRow((CBCGPGridCtrl*)grid, index);
                if (row != null)
                {
                    SetCheck(row, iState);
                }
                index += 1;
            } while (index < rowCount);
        }
    }

    /// <summary>
    /// When the byte at offset 7296 is nonzero, rows checked (state 1) sort before unchecked (state
    /// 0). Example: state1 = 1 and state2 = 0 returns -1, and the reverse returns 1. Equal states,
    /// or any state other than 0 or 1, fall back to the base comparison on iColumn.
    /// </summary>
    internal static unsafe int CheckBoxGrid_CompareRows(CCheckBoxBCGPGridCtrl* grid, CBCGPGridRow* pRow1, CBCGPGridRow* pRow2, int iColumn)
    {
        if (*(byte*)((IntPtr)grid + 7296) == 0)
        {
            return CompareRows((CBCGPGridCtrl*)grid, pRow1, pRow2, iColumn);
        }

        int state1 = GetCheck(pRow1);
        int state2 = GetCheck(pRow2);

        if (state1 == 1)
        {
            if (state2 == 0)
            {
                return -1;
            }
        }
        else if (state1 == 0 && state2 == 1)
        {
            return 1;
        }

        return CompareRows((CBCGPGridCtrl*)grid, pRow1, pRow2, iColumn);
    }

    /// <summary>
    /// Both branches call the base item comparison, so the flag at offset 7296 has no effect on
    /// item order.
    /// </summary>
    internal static unsafe int CheckBoxGrid_CompareItems(CCheckBoxBCGPGridCtrl* grid, CBCGPGridItem* pItem1, CBCGPGridItem* pItem2)
    {
        if (*(byte*)((IntPtr)grid + 7296) == 0)
        {
            return CompareItems((CBCGPGridCtrl*)grid, pItem1, pItem2);
        }
        return CompareItems((CBCGPGridCtrl*)grid, pItem1, pItem2);
    }

    /// <summary>
    /// Applies the checked-first rule from CheckBoxGrid_CompareRows to group comparison, falling
    /// back to the base group order for ties.
    /// </summary>
    internal static unsafe int CheckBoxGrid_CompareGroup(CCheckBoxBCGPGridCtrl* grid, CBCGPGridRow* pRow1, CBCGPGridRow* pRow2, int iColumn)
    {
        if (*(byte*)((IntPtr)grid + 7296) == 0)
        {
            return CompareGroup((CBCGPGridCtrl*)grid, pRow1, pRow2, iColumn);
        }

        int state1 = GetCheck(pRow1);
        int state2 = GetCheck(pRow2);

        if (state1 == 1)
        {
            if (state2 == 0)
            {
                return -1;
            }
        }
        else if (state1 == 0 && state2 == 1)
        {
            return 1;
        }

        return CompareGroup((CBCGPGridCtrl*)grid, pRow1, pRow2, iColumn);
    }

    /// <summary>
    /// Applies the same checked-first rule before the base multi-column comparison, so with the
    /// flag set check state outranks every sort column.
    /// </summary>
    internal static unsafe int CheckBoxGrid_DoMultiColumnCompare(CCheckBoxBCGPGridCtrl* grid, CBCGPGridRow* pRow1, CBCGPGridRow* pRow2)
    {
        if (*(byte*)((IntPtr)grid + 7296) == 0)
        {
            return DoMultiColumnCompare((CBCGPGridCtrl*)grid, pRow1, pRow2);
        }

        int state1 = GetCheck(pRow1);
        int state2 = GetCheck(pRow2);

        if (state1 == 1)
        {
            if (state2 == 0)
            {
                return -1;
            }
        }
        else if (state1 == 0 && state2 == 1)
        {
            return 1;
        }

        return DoMultiColumnCompare((CBCGPGridCtrl*)grid, pRow1, pRow2);
    }

    /// <summary>
    /// Offset 32 holds the window handle, so this enables the native window directly without using
    /// the wrapper's own methods.
    /// </summary>
    internal static unsafe void Window_Enable(CWnd* window)
    {
        EnableWindow(*(int*)((IntPtr)window + 32), 1);
    }

    internal static unsafe void Window_Disable(CWnd* window)
    {
        EnableWindow(*(int*)((IntPtr)window + 32), 0);
    }

    internal static unsafe void Window_DoDataExchange(CWnd* window, CDataExchange* pDX)
    {
        // No operation
    }

    internal static unsafe CRuntimeClass* CreateJobTab_GetBaseClass()
    {
        return CBCGPTabWndGetThisClass();
    }

    internal static unsafe AFX_MSGMAP* CreateJobTab_GetMessageMap(CCreateJobTab* tab)
    {
        return CreateJobTab_GetThisMessageMap();
    }

    /// <summary>
    /// Hides all five pages and then shows only the page chosen by index: 0 is offset 16064, 1 is
    /// 77160, 2 is 21360, 3 is 47488 and 4 is 55624. ShowWindow 0 hides and 5 shows. An index
    /// outside 0 to 4 leaves every page hidden.
    /// </summary>
    internal static unsafe void CreateJobTab_SetActiveTab(CCreateJobTab* tab, int iActiveTab)
    {
        ShowWindow((CWnd*)((IntPtr)tab + 16064), 0);
        ShowWindow((CWnd*)((IntPtr)tab + 21360), 0);

        int enableFlag;
        CCreateJobTab* settingsPage;
        CWnd* directoryWindow;
        CCreateJobTab* directoryPage;
        CCreateJobTab* schedulerPage = (CCreateJobTab*)((IntPtr)tab + 47488);
        ShowWindow((CWnd*)schedulerPage, 0);
        settingsPage = (CCreateJobTab*)((IntPtr)tab + 55624);
        ShowWindow((CWnd*)settingsPage, 0);
        ShowWindow((CWnd*)((IntPtr)tab + 77160), 0);

        // Page order on screen differs from memory order; index 1 shows the page at 77160, which
        // GetJobData saves second, after the credential page.
        if (iActiveTab == 0)
        {
            ShowWindow((CWnd*)((IntPtr)tab + 16064), 5);
        }
        else if (iActiveTab == 1)
        {
            ShowWindow((CWnd*)((IntPtr)tab + 77160), 5);
        }
        else if (iActiveTab == 2)
        {
            ShowWindow((CWnd*)((IntPtr)tab + 21360), 5);
        }
        else if (iActiveTab == 3)
        {
            ShowWindow((CWnd*)schedulerPage, 5);
        }
        else if (iActiveTab == 4)
        {
            // Logging on the settings page starts enabled. It is turned off only when the
            // directory page has a live window and, after UpdateData pulls its control values, the
            // int at offset 82424 is nonzero.
            enableFlag = 1;
            ShowWindow((CWnd*)settingsPage, 5);
            directoryPage = (CCreateJobTab*)((IntPtr)tab + 77160);
            directoryWindow = (CWnd*)directoryPage;
            // UpdateData needs a created window, so a page whose handle at offset 32 is still zero
            // is not read, and logging stays enabled.
            if (directoryWindow != null && *(int*)((IntPtr)directoryWindow + 32) != 0)
            {
                UpdateData((CWnd*)directoryPage, 1);
                int flag;
                if (*(int*)((IntPtr)tab + 82424) == 0)
                {
                    flag = enableFlag;
                }
                else
                {
                    flag = 0;
                }
                enableFlag = flag;
            }
            EnableJobSettingsLog((CDlgJobSettings*)settingsPage, enableFlag, 1);
        }
    }

    internal static unsafe void CreateJobTab_OnSize(CCreateJobTab* tab, uint nType, int cx, int cy)
    {
        CBCGPTabWndOnSize((CBCGPTabWnd*)tab, nType, cx, cy);
    }

    /// <summary>
    /// Keeps the icon ID and data at offsets 97980 and 97984, then passes both to the credential
    /// page. CreateJobTab_CheckCredentials later reads the data value back from 97984.
    /// </summary>
    internal static unsafe void CreateJobTab_SetClientIcon(CCreateJobTab* tab, int iClientIconID, uint dwData)
    {
        *(int*)((IntPtr)tab + 97980) = iClientIconID;
        *(int*)((IntPtr)tab + 97984) = (int)dwData;
        SetJobCredentialClientIcon((CDlgJobCradencial*)((IntPtr)tab + 16064), iClientIconID, dwData);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CreateJobTab_CheckDirectory(CCreateJobTab* tab)
    {
        return CheckJobAddBackupDirectory((CDlgJobAddBackupDirectory*)((IntPtr)tab + 77160));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CreateJobTab_Validate(CCreateJobTab* tab, CString* strError)
    {
        return VerifyJobCredential((CDlgJobCradencial*)((IntPtr)tab + 16064), strError);
    }

    /// <summary>
    /// Saves each page into the job record in a fixed order: credential, directory, filter,
    /// scheduler, settings and items. It stops at the first page that reports failure, so later
    /// pages are not saved and the record may be only partly filled.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CreateJobTab_GetJobData(CCreateJobTab* tab, ST_IMAP_MIGRATION_JOB* objST_IMAP_MIGRATION_JOB)
    {
        bool result = SaveJobCredential((CDlgJobCradencial*)((IntPtr)tab + 16064), objST_IMAP_MIGRATION_JOB);
        if (result)
        {
            result = SaveJobAddBackupDirectory((CDlgJobAddBackupDirectory*)((IntPtr)tab + 77160), objST_IMAP_MIGRATION_JOB);
            if (result)
            {
                result = SaveJobFilter((CDlgJobFilter*)((IntPtr)tab + 21360), objST_IMAP_MIGRATION_JOB);
                if (result)
                {
                    result = SaveJobScheduler((CDlgJobScheduler*)((IntPtr)tab + 47488), objST_IMAP_MIGRATION_JOB);
                    if (result)
                    {
                        result = SaveJobSettings((CDlgJobSettings*)((IntPtr)tab + 55624), objST_IMAP_MIGRATION_JOB);
                        if (result)
                        {
                            result = SaveJobItemsOption((CDlgJobItemsOption*)((IntPtr)tab + 92696), objST_IMAP_MIGRATION_JOB);
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns false unless the client data saved by CreateJobTab_SetClientIcon equals 1000; only
    /// then is the credential page asked whether it is confirmed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CreateJobTab_CheckCredentials(CCreateJobTab* tab)
    {
        bool result = false;
        if (*(int*)((IntPtr)tab + 97984) == 1000)
        {
            result = IsJobCredentialConfirmed((CDlgJobCradencial*)((IntPtr)tab + 16064));
        }

        return result;
    }

    internal static unsafe CRuntimeClass* GetEditBackupDirectoryBaseClass()
    {
        return SimpleDialogRuntimeClass();
    }

    internal static unsafe void EditBackupDirectoryDataExchange(CDlgEditBackupDirectory* dialog, CDataExchange* pDX)
    {
        // Binds dialog control ID 1083 to the control object at offset 12664 during data exchange.
        DDX_Control(pDX, 1083, (CWnd*)((IntPtr)dialog + 12664));
    }

    internal static unsafe AFX_MSGMAP* GetEditBackupDirectoryMessageMap(CDlgEditBackupDirectory* dialog)
    {
        return GetEditBackupDirectoryThisMessageMap();
    }

    internal static unsafe void InitEditBackupDirectory(CDlgEditBackupDirectory* dialog)
    {
        // No operation
    }

    internal static unsafe void ReleaseEditBackupDirectory(CDlgEditBackupDirectory* dialog)
    {
        // No operation
    }

    /// <summary>
    /// Writes two strings, four ints, two 64-bit ints and two doubles in field order. Offset 28 is
    /// skipped, so the 64-bit field starts on an 8-byte boundary at 32.
    /// </summary>
    internal static unsafe void StoreListJobName(ST_LIST_JOB_NAME* item, CArchive* ar)
    {
        StoreString(ar, (CString*)((IntPtr)item + 4));
        StoreString(ar, (CString*)((IntPtr)item + 8));
        StoreInt(ar, *(int*)((IntPtr)item + 12));
        StoreInt(ar, *(int*)((IntPtr)item + 16));
        StoreInt(ar, *(int*)((IntPtr)item + 20));
        StoreInt(ar, *(int*)((IntPtr)item + 24));
        StoreLong(ar, *(long*)((IntPtr)item + 32));
        StoreLong(ar, *(long*)((IntPtr)item + 40));
        StoreDouble(ar, *(double*)((IntPtr)item + 48));
        StoreDouble(ar, *(double*)((IntPtr)item + 56));
    }

    /// <summary>
    /// Reads the fields in the exact order StoreListJobName writes them; any change to one method
    /// must be mirrored in the other.
    /// </summary>
    internal static unsafe void LoadListJobName(ST_LIST_JOB_NAME* item, CArchive* ar)
    {
        LoadString(ar, (CString*)((IntPtr)item + 4));
        LoadString(ar, (CString*)((IntPtr)item + 8));
        LoadInt(ar, (int*)((IntPtr)item + 12));
        LoadInt(ar, (int*)((IntPtr)item + 16));
        LoadInt(ar, (int*)((IntPtr)item + 20));
        LoadInt(ar, (int*)((IntPtr)item + 24));
        LoadLong(ar, (long*)((IntPtr)item + 32));
        LoadLong(ar, (long*)((IntPtr)item + 40));
        LoadDouble(ar, (double*)((IntPtr)item + 48));
        LoadDouble(ar, (double*)((IntPtr)item + 56));
    }

    /// <summary>
    /// Writes seven strings at offsets 0 through 24, five ints at 28 through 44, then two 64-bit
    /// ints and two doubles. LoadJobName must read them back in the same order.
    /// </summary>
    internal static unsafe void StoreJobName(ST_JOB_NAME* job, CArchive* ar)
    {
        StoreString(ar, (CString*)job);
        StoreString(ar, (CString*)((IntPtr)job + 4));
        StoreString(ar, (CString*)((IntPtr)job + 8));
        StoreString(ar, (CString*)((IntPtr)job + 12));
        StoreString(ar, (CString*)((IntPtr)job + 16));
        StoreString(ar, (CString*)((IntPtr)job + 20));
        StoreString(ar, (CString*)((IntPtr)job + 24));
        StoreInt(ar, *(int*)((IntPtr)job + 28));
        StoreInt(ar, *(int*)((IntPtr)job + 32));
        StoreInt(ar, *(int*)((IntPtr)job + 36));
        StoreInt(ar, *(int*)((IntPtr)job + 40));
        StoreInt(ar, *(int*)((IntPtr)job + 44));
        StoreLong(ar, *(long*)((IntPtr)job + 48));
        StoreLong(ar, *(long*)((IntPtr)job + 56));
        StoreDouble(ar, *(double*)((IntPtr)job + 64));
        StoreDouble(ar, *(double*)((IntPtr)job + 72));
    }

    /// <summary>
    /// Mirrors StoreJobName field for field, filling the record in place from the archive.
    /// </summary>
    internal static unsafe void LoadJobName(ST_JOB_NAME* job, CArchive* ar)
    {
        LoadString(ar, (CString*)job);
        LoadString(ar, (CString*)((IntPtr)job + 4));
        LoadString(ar, (CString*)((IntPtr)job + 8));
        LoadString(ar, (CString*)((IntPtr)job + 12));
        LoadString(ar, (CString*)((IntPtr)job + 16));
        LoadString(ar, (CString*)((IntPtr)job + 20));
        LoadString(ar, (CString*)((IntPtr)job + 24));
        LoadInt(ar, (int*)((IntPtr)job + 28));
        LoadInt(ar, (int*)((IntPtr)job + 32));
        LoadInt(ar, (int*)((IntPtr)job + 36));
        LoadInt(ar, (int*)((IntPtr)job + 40));
        LoadInt(ar, (int*)((IntPtr)job + 44));
        LoadLong(ar, (long*)((IntPtr)job + 48));
        LoadLong(ar, (long*)((IntPtr)job + 56));
        LoadDouble(ar, (double*)((IntPtr)job + 64));
        LoadDouble(ar, (double*)((IntPtr)job + 72));
    }

    /// <summary>
    /// Chooses store or load from the archive mode bit. The return value is false in both
    /// directions, so callers cannot use it to detect success.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SerializeJobName(ST_JOB_NAME* job, CArchive* ar)
    {
        if ((*(int*)((IntPtr)ar + 24) & 1) == 0)
        {
            StoreJobName(job, ar);
        }
        else
        {
            LoadJobName(job, ar);
        }

        return false;
    }

    /// <summary>
    /// Releases the record's members first, then frees its 80 bytes only when bit 0 of flags is
    /// set. Eighty matches the layout: the last double at offset 72 plus 8 bytes. Returns the same
    /// pointer either way.
    /// </summary>
    internal static unsafe void* DeleteJobName(ST_JOB_NAME* job, uint flags)
    {
        ReleaseJobName(job);
        if ((flags & 1) != 0)
        {
            delete(job, 80u);
        }
        return job;
    }

    /// <summary>
    /// Same emptying sequence as RemoveAllCsvLines, applied to a list of job-name record pointers.
    /// </summary>
    internal static unsafe void RemoveAllJobNames(CList* list)
    {
        CList.CNode* node = (CList.CNode*)*(int*)((IntPtr)list + 4);
        if (node != null)
        {
            do
            {
                node = (CList.CNode*)*(int*)node;
            }
            while (node != null);
        }

        *(int*)((IntPtr)list + 12) = 0;
        *(int*)((IntPtr)list + 16) = 0;
        *(int*)((IntPtr)list + 8) = 0;
        *(int*)((IntPtr)list + 4) = 0;
        FreeDataChain(*(int*)((IntPtr)list + 20));
        *(int*)((IntPtr)list + 20) = 0;
    }

    /// <summary>
    /// Same chunked pointer storage as SerializeCsvLines: 4 bytes per element, chunks of at most
    /// 536870911 elements, and an end-of-file exception on a short read.
    /// </summary>
    internal static unsafe void SerializeJobNames(CArchive* ar, ST_JOB_NAME** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }

        uint readRemaining, writeRemaining, readChunk;
        ST_JOB_NAME** readCursor;

        if ((*(int*)((IntPtr)ar + 24) & 1) == 0)
        {
            writeRemaining = (uint)nCount;
            uint writeChunk;
            ST_JOB_NAME** writeCursor = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    int limited;
                    if (writeRemaining >= 536870911)
                    {
                        limited = 536870911;
                    }
                    else
                    {
                        limited = (int)writeRemaining;
                    }

                    writeChunk = (uint)limited;
                    Write(ar, writeCursor, writeChunk * 4);
                    writeRemaining -= writeChunk;
                    writeCursor = (ST_JOB_NAME**)((IntPtr)writeCursor + (int)(writeChunk * 4));
                } while (writeRemaining > 0);
            }
        }
        else
        {
            readRemaining = (uint)nCount;
            readCursor = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    int limited;
                    if (readRemaining >= 536870911)
                    {
                        limited = 536870911;
                    }
                    else
                    {
                        limited = (int)readRemaining;
                    }

                    readChunk = (uint)limited;
                    uint byteCount = readChunk * 4;
                    if (Read(ar, readCursor, byteCount) != byteCount)
                    {
                        AfxThrowArchiveException(CArchiveException.endOfFile, 0);
                        return;
                    }

                    readRemaining -= readChunk;
                    readCursor = (ST_JOB_NAME**)((IntPtr)readCursor + (int)(readChunk * 4));
                } while (readRemaining > 0);
            }
        }
    }

    /// <summary>
    /// Same field order and offsets as StoreListJobName: two strings, four ints, two 64-bit ints
    /// from offset 32 and two doubles.
    /// </summary>
    internal static unsafe void StoreListBackupDirectoryName(ST_LIST_BACKUP_DIRECTORY_NAME* item, CArchive* ar)
    {
        StoreString(ar, (CString*)((IntPtr)item + 4));
        StoreString(ar, (CString*)((IntPtr)item + 8));
        StoreInt(ar, *(int*)((IntPtr)item + 12));
        StoreInt(ar, *(int*)((IntPtr)item + 16));
        StoreInt(ar, *(int*)((IntPtr)item + 20));
        StoreInt(ar, *(int*)((IntPtr)item + 24));
        StoreLong(ar, *(long*)((IntPtr)item + 32));
        StoreLong(ar, *(long*)((IntPtr)item + 40));
        StoreDouble(ar, *(double*)((IntPtr)item + 48));
        StoreDouble(ar, *(double*)((IntPtr)item + 56));
    }

    /// <summary>
    /// Reads back in StoreListBackupDirectoryName order; both methods must change together.
    /// </summary>
    internal static unsafe void LoadListBackupDirectoryName(ST_LIST_BACKUP_DIRECTORY_NAME* item, CArchive* ar)
    {
        LoadString(ar, (CString*)((IntPtr)item + 4));
        LoadString(ar, (CString*)((IntPtr)item + 8));
        LoadInt(ar, (int*)((IntPtr)item + 12));
        LoadInt(ar, (int*)((IntPtr)item + 16));
        LoadInt(ar, (int*)((IntPtr)item + 20));
        LoadInt(ar, (int*)((IntPtr)item + 24));
        LoadLong(ar, (long*)((IntPtr)item + 32));
        LoadLong(ar, (long*)((IntPtr)item + 40));
        LoadDouble(ar, (double*)((IntPtr)item + 48));
        LoadDouble(ar, (double*)((IntPtr)item + 56));
    }

    /// <summary>
    /// Writes five strings at offsets 0 through 16 and four ints at 20 through 32. Offset 36 is
    /// skipped so the 64-bit values start aligned at 40, followed by two doubles at 56 and 64.
    /// </summary>
    internal static unsafe void StoreBackupDirectoryName(ST_BACKUP_DIRECTORY_NAME* directory, CArchive* ar)
    {
        StoreString(ar, (CString*)directory);
        StoreString(ar, (CString*)((IntPtr)directory + 4));
        StoreString(ar, (CString*)((IntPtr)directory + 8));
        StoreString(ar, (CString*)((IntPtr)directory + 12));
        StoreString(ar, (CString*)((IntPtr)directory + 16));
        StoreInt(ar, *(int*)((IntPtr)directory + 20));
        StoreInt(ar, *(int*)((IntPtr)directory + 24));
        StoreInt(ar, *(int*)((IntPtr)directory + 28));
        StoreInt(ar, *(int*)((IntPtr)directory + 32));
        StoreLong(ar, *(long*)((IntPtr)directory + 40));
        StoreLong(ar, *(long*)((IntPtr)directory + 48));
        StoreDouble(ar, *(double*)((IntPtr)directory + 56));
        StoreDouble(ar, *(double*)((IntPtr)directory + 64));
    }

    /// <summary>
    /// Mirrors StoreBackupDirectoryName field for field, so archives written by one are readable by
    /// the other.
    /// </summary>
    internal static unsafe void LoadBackupDirectoryName(ST_BACKUP_DIRECTORY_NAME* directory, CArchive* ar)
    {
        LoadString(ar, (CString*)directory);
        LoadString(ar, (CString*)((IntPtr)directory + 4));
        LoadString(ar, (CString*)((IntPtr)directory + 8));
        LoadString(ar, (CString*)((IntPtr)directory + 12));
        LoadString(ar, (CString*)((IntPtr)directory + 16));
        LoadInt(ar, (int*)((IntPtr)directory + 20));
        LoadInt(ar, (int*)((IntPtr)directory + 24));
        LoadInt(ar, (int*)((IntPtr)directory + 28));
        LoadInt(ar, (int*)((IntPtr)directory + 32));
        LoadLong(ar, (long*)((IntPtr)directory + 40));
        LoadLong(ar, (long*)((IntPtr)directory + 48));
        LoadDouble(ar, (double*)((IntPtr)directory + 56));
        LoadDouble(ar, (double*)((IntPtr)directory + 64));
    }

    /// <summary>
    /// Releases members and, when bit 0 of flags is set, frees 72 bytes, which is the last double
    /// at offset 64 plus 8. Returns the same pointer either way.
    /// </summary>
    internal static unsafe void* DeleteBackupDirectoryName(ST_BACKUP_DIRECTORY_NAME* directory, uint flags)
    {
        ReleaseBackupDirectoryName(directory);
        if ((flags & 1) != 0)
        {
            delete(directory, 72u);
        }
        return directory;
    }

    /// <summary>
    /// Same list-emptying sequence as the other RemoveAll helpers, applied to backup-directory
    /// record pointers.
    /// </summary>
    internal static unsafe void RemoveAllBackupDirectoryNames(CList* list)
    {
        CList.CNode* node = (CList.CNode*)*(int*)((IntPtr)list + 4);
        if (node != null)
        {
            do
            {
                node = (CList.CNode*)*(int*)node;
            }
            while (node != null);
        }

        *(int*)((IntPtr)list + 12) = 0;
        *(int*)((IntPtr)list + 16) = 0;
        *(int*)((IntPtr)list + 8) = 0;
        *(int*)((IntPtr)list + 4) = 0;
        FreeDataChain(*(int*)((IntPtr)list + 20));
        *(int*)((IntPtr)list + 20) = 0;
    }

    /// <summary>
    /// Same chunked pointer storage as SerializeCsvLines, applied to backup-directory record
    /// pointers.
    /// </summary>
    internal static unsafe void SerializeBackupDirectoryNames(CArchive* ar, ST_BACKUP_DIRECTORY_NAME** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }

        uint readRemaining, writeRemaining, readChunk;
        ST_BACKUP_DIRECTORY_NAME** readCursor;

        if ((*(int*)((IntPtr)ar + 24) & 1) == 0)
        {
            writeRemaining = (uint)nCount;
            uint writeChunk;
            ST_BACKUP_DIRECTORY_NAME** writeCursor = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    int limited;
                    if (writeRemaining >= 536870911)
                    {
                        limited = 536870911;
                    }
                    else
                    {
                        limited = (int)writeRemaining;
                    }
                    writeChunk = (uint)limited;
                    Write(ar, writeCursor, writeChunk * 4);
                    writeRemaining -= writeChunk;
                    writeCursor = (ST_BACKUP_DIRECTORY_NAME**)((IntPtr)writeCursor + (int)(writeChunk * 4));
                } while (writeRemaining > 0);
            }
        }
        else
        {
            readRemaining = (uint)nCount;
            readCursor = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    int limited;
                    if (readRemaining >= 536870911)
                    {
                        limited = 536870911;
                    }
                    else
                    {
                        limited = (int)readRemaining;
                    }
                    readChunk = (uint)limited;
                    uint byteCount = readChunk * 4;
                    if (Read(ar, readCursor, byteCount) != byteCount)
                    {
                        AfxThrowArchiveException(CArchiveException.endOfFile, 0);
                        return;
                    }
                    readRemaining -= readChunk;
                    readCursor = (ST_BACKUP_DIRECTORY_NAME**)((IntPtr)readCursor + (int)(readChunk * 4));
                } while (readRemaining > 0);
            }
        }
    }

    internal static unsafe CRuntimeClass* GetEditJobCredentialBaseClass()
    {
        return SimpleDialogRuntimeClass();
    }

    internal static unsafe void EditJobCredentialDataExchange(CDlgEditJobCradencial* dialog, CDataExchange* pDX)
    {
        // No operation
    }

    internal static unsafe void InitEditJobCredential(CDlgEditJobCradencial* dialog)
    {
        // No operation
    }

    internal static unsafe void ReleaseEditJobCredential(CDlgEditJobCradencial* dialog)
    {
        // No operation
    }

    /// <summary>
    /// Mode 1000 at offset 5292 routes the check to the multiple-mailbox object at offset 5268; any
    /// other mode uses the single-mailbox object at 5264. The chosen check fills strError and
    /// supplies the result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CheckEditJobCredential(CDlgEditJobCradencial* dialog, CString* strError)
    {
        bool result;
        if (*(int*)((IntPtr)dialog + 5292) == 1000)
        {
            result = MultipleMailboxes_Check(*(int*)((IntPtr)dialog + 5268), strError);
        }
        else
        {
            result = SingleMailBox_Check(*(int*)((IntPtr)dialog + 5264), strError);
        }
        return result;
    }

    /// <summary>
    /// Uses the same mode split as CheckEditJobCredential but calls the verify step of the chosen
    /// object.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool VerifyEditJobCredential(CDlgEditJobCradencial* dialog, CString* strError)
    {
        bool result;
        if (*(int*)((IntPtr)dialog + 5292) == 1000)
        {
            result = MultipleMailboxes_Verify(*(int*)((IntPtr)dialog + 5268), strError);
        }
        else
        {
            result = SingleMailBox_Verify(*(int*)((IntPtr)dialog + 5264), strError);
        }
        return result;
    }

    /// <summary>
    /// Copies the mode into the first int of the job record before saving, so the record notes
    /// which mailbox form produced it even if the save then fails.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SaveEditJobCredential(CDlgEditJobCradencial* dialog, ST_IMAP_MIGRATION_JOB* objST_IMAP_MIGRATION_JOB)
    {
        *(int*)objST_IMAP_MIGRATION_JOB = *(int*)((IntPtr)dialog + 5292);
        bool result;
        if (*(int*)((IntPtr)dialog + 5292) == 1000)
        {
            result = MultipleMailboxes_Save(*(int*)((IntPtr)dialog + 5268), objST_IMAP_MIGRATION_JOB);
        }
        else
        {
            result = SingleMailBox_Save(*(int*)((IntPtr)dialog + 5264), objST_IMAP_MIGRATION_JOB);
        }
        return result;
    }

    /// <summary>
    /// Uses the mode already held by the dialog at 5292 to pick the loader; the mode stored in the
    /// job record is not consulted.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LoadEditJobCredential(CDlgEditJobCradencial* dialog, ST_IMAP_MIGRATION_JOB* objST_IMAP_MIGRATION_JOB)
    {
        bool result;
        if (*(int*)((IntPtr)dialog + 5292) == 1000)
        {
            result = MultipleMailboxes_Load(*(int*)((IntPtr)dialog + 5268), objST_IMAP_MIGRATION_JOB);
        }
        else
        {
            result = SingleMailBox_Load(*(int*)((IntPtr)dialog + 5264), objST_IMAP_MIGRATION_JOB);
        }
        return result;
    }

    /// <summary>
    /// Returns false in single-mailbox mode; only mode 1000 asks the multiple-mailbox object
    /// whether a mode is selected.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEditJobCredentialConfirmed(CDlgEditJobCradencial* dialog)
    {
        bool result = false;
        if (*(int*)((IntPtr)dialog + 5292) == 1000)
        {
            result = MultipleMailboxes_IsModeSelected(*(int*)((IntPtr)dialog + 5268));
        }
        return result;
    }

    internal static unsafe CRuntimeClass* GetEditJobFilterBaseClass()
    {
        return SimpleDialogRuntimeClass();
    }

    internal static unsafe void EditJobFilterDataExchange(CDlgEditJobFilter* dialog, CDataExchange* pDX)
    {
        // Binds six controls by dialog ID and exchanges two date values at offsets 19072 and
        // 19084. These are 12 bytes apart, matching an 8-byte date followed by a 4-byte status.
        DDX_Control(pDX, 1058, (CWnd*)((IntPtr)dialog + 16264));
        DDX_Control(pDX, 1060, (CWnd*)((IntPtr)dialog + 16136));
        DDX_Control(pDX, 1017, (CWnd*)((IntPtr)dialog + 15408));
        DDX_DateTimeCtrl(pDX, 1063, (COleDateTime*)((IntPtr)dialog + 19072));
        DDX_DateTimeCtrl(pDX, 1064, (COleDateTime*)((IntPtr)dialog + 19084));
        DDX_Control(pDX, 1065, (CWnd*)((IntPtr)dialog + 5272));
        DDX_Control(pDX, 1069, (CWnd*)((IntPtr)dialog + 12728));
        DDX_Control(pDX, 1070, (CWnd*)((IntPtr)dialog + 16392));
    }

    internal static unsafe AFX_MSGMAP* GetEditJobFilterMessageMap(CDlgEditJobFilter* dialog)
    {
        return GetEditJobFilterThisMessageMap();
    }

    internal static unsafe void InitEditJobFilter(CDlgEditJobFilter* dialog)
    {
        // No operation
    }

    internal static unsafe void ReleaseEditJobFilter(CDlgEditJobFilter* dialog)
    {
        // No operation
    }
}
