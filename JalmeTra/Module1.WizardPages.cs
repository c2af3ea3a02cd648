using System;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1 {
    #region JalmeTraDravilixImapSRSettingsPage.cpp
    internal static unsafe void bcv(CDravilixImapSRSettingsPage* page, CDataExchange* pDX) {
        DDX_Control(pDX, 1063, (CWnd*)((nint)page + 1312));
        DDX_Control(pDX, 1064, (CWnd*)((nint)page + 3992));
        DDX_Control(pDX, 1067, (CWnd*)((nint)page + 6672));
        DDX_Control(pDX, 1068, (CWnd*)((nint)page + 9352));
        DDX_Text(pDX, 1070, (int*)((nint)page + 12032));
        DDX_Control(pDX, 1069, (CWnd*)((nint)page + 12040));
        DDX_Text(pDX, 1072, (ATL.r*)((nint)page + 14720));
        DDX_Text(pDX, 1073, (ATL.r*)((nint)page + 14724));
        DDX_Text(pDX, 1074, (ATL.r*)((nint)page + 14728));
        DDX_Control(pDX, 1072, (CWnd*)((nint)page + 14736));
        DDX_Control(pDX, 1073, (CWnd*)((nint)page + 15208));
        DDX_Control(pDX, 1074, (CWnd*)((nint)page + 15680));
        DDX_Control(pDX, 1071, (CWnd*)((nint)page + 16152));
        DDX_Control(pDX, 1078, (CWnd*)((nint)page + 16624));
        DDX_Control(pDX, 1057, (CWnd*)((nint)page + 17096));
        DDX_Control(pDX, 1060, (CWnd*)((nint)page + 17224));
        DDX_Text(pDX, 1075, (int*)((nint)page + 17696));
        DDX_Text(pDX, 1077, (int*)((nint)page + 17700));
    }
    internal static unsafe void bcy(CDravilixImapSRSettingsPage* page) {
    }
    internal static unsafe void bcz(CDravilixImapSRSettingsPage* page) {
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool bda(CDravilixImapSRSettingsPage* page, ST_IMAP_RESTORE_JOB* objST_IMAP_RESTORE_JOB) {
        bqt((CWnd*)page, 1);
        HWND__* hostWindow = (HWND__*)*(int*)((nint)page + 1344);
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 368) = SendMessageW(hostWindow, 327u, 0u, 0) + 1;
        HWND__* userWindow = (HWND__*)*(int*)((nint)page + 4024);
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 372) = SendMessageW(userWindow, 327u, 0u, 0) + 1;
        HWND__* passwordWindow = (HWND__*)*(int*)((nint)page + 6704);
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 376) = SendMessageW(passwordWindow, 327u, 0u, 0) + 1;
        HWND__* directoryWindow = (HWND__*)*(int*)((nint)page + 9384);
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 380) = SendMessageW(directoryWindow, 327u, 0u, 0) + 1;
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 428) = *(int*)((nint)page + 12032);
        if (SendMessageW((HWND__*)*(int*)((nint)page + 12072), 327u, 0u, 0) == 1) {
            *(int*)((nint)objST_IMAP_RESTORE_JOB + 412) = 1;
        }
        else {
            *(int*)((nint)objST_IMAP_RESTORE_JOB + 412) = 0;
        }
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 424) = *(int*)((nint)page + 17696);
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 420) = *(int*)((nint)page + 17700) * 60000;
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 4) = 0;
        if (SendMessageW((HWND__*)*(int*)((nint)page + 17128), 240u, 0u, 0) == 1) {
            *(int*)((nint)objST_IMAP_RESTORE_JOB + 4) = 1;
        }
        return true;
    }
    internal static unsafe int bdb(CDravilixImapSRSettingsPage* page) {
        *(sbyte*)((nint)page + 1304) = 1;
        return bti((CPropertyPage*)page);
    }
    internal static unsafe CRuntimeClass* bde() {
        return biy();
    }
    #endregion
    #region JalmeTraDravilixImapSRSheet.cpp
    internal static unsafe AFX_MSGMAP* bdj(CDravilixImapSRSheet* sheet) {
        return bdk();
    }
    internal static unsafe void bdn(CDravilixImapSRSheet* sheet, uint nID, int lParam) {
        if (nID != 61536u || bdm(sheet)) {
            btn((CBCGPPropertySheet*)sheet, nID, lParam);
        }
    }
    internal static unsafe void bdo(CDravilixImapSRSheet* sheet) {
        if (bdm(sheet)) {
            btm((CPropertySheet*)sheet);
        }
    }
    internal static unsafe int bdq(CPropertySheet* sheet) {
        return 1;
    }
    internal static unsafe int bdr(CPropertySheet* sheet, HWND__* window) {
        return 0;
    }
    internal static unsafe CRuntimeClass* bds() {
        return btl();
    }
    #endregion
    #region JalmeTraDravilixImapSRSourcePSTPage.cpp
    internal static unsafe void bdx(CDravilixImapSRSourcePSTPage* page, CDataExchange* pDX) {
        DDX_Control(pDX, 1012, (CWnd*)((nint)page + 3032));
        DDX_Control(pDX, 1011, (CWnd*)((nint)page + 5896));
        DDX_Control(pDX, 1010, (CWnd*)((nint)page + 8760));
        DDX_Control(pDX, 1018, (CWnd*)((nint)page + 14488));
        DDX_Text(pDX, 1014, (ATL.r*)((nint)page + 1312));
        DDX_Control(pDX, 1014, (CWnd*)((nint)page + 1352));
        DDX_Control(pDX, 1033, (CWnd*)((nint)page + 11624));
        DDX_Check(pDX, 1080, (int*)((nint)page + 24496));
        DDX_Check(pDX, 1081, (int*)((nint)page + 24500));
    }
    internal static unsafe AFX_MSGMAP* bdy(CDravilixImapSRSourcePSTPage* page) {
        return bdz();
    }
    internal static unsafe int bec(CDravilixImapSRSourcePSTPage* page) {
        *(sbyte*)((nint)page + 1304) = 1;
        return bti((CPropertyPage*)page);
    }
    internal static unsafe void bet(ST_LIST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, CArchive* ar) {
        aoz(ar, (ATL.r*)((nint)entry + 4));
        aoz(ar, (ATL.r*)((nint)entry + 8));
        aoi(ar, *(int*)((nint)entry + 12));
        aoi(ar, *(int*)((nint)entry + 16));
        aoi(ar, *(int*)((nint)entry + 20));
        aoi(ar, *(int*)((nint)entry + 24));
        aoi(ar, *(long*)((nint)entry + 32));
        aoi(ar, *(long*)((nint)entry + 40));
        aoi(ar, *(double*)((nint)entry + 48));
        aoi(ar, *(double*)((nint)entry + 56));
    }
    internal static unsafe void beu(ST_LIST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, CArchive* ar) {
        api(ar, (ATL.r*)((nint)entry + 4));
        api(ar, (ATL.r*)((nint)entry + 8));
        aok(ar, (int*)((nint)entry + 12));
        aok(ar, (int*)((nint)entry + 16));
        aok(ar, (int*)((nint)entry + 20));
        aok(ar, (int*)((nint)entry + 24));
        aok(ar, (long*)((nint)entry + 32));
        aok(ar, (long*)((nint)entry + 40));
        aok(ar, (double*)((nint)entry + 48));
        aok(ar, (double*)((nint)entry + 56));
    }
    internal static unsafe void bex(ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, CArchive* ar) {
        aoz(ar, (ATL.r*)entry);
        aoz(ar, (ATL.r*)((nint)entry + 4));
        aoz(ar, (ATL.r*)((nint)entry + 8));
        aoz(ar, (ATL.r*)((nint)entry + 12));
        aoz(ar, (ATL.r*)((nint)entry + 16));
        aoi(ar, *(int*)((nint)entry + 20));
        aoi(ar, *(int*)((nint)entry + 24));
        aoi(ar, *(int*)((nint)entry + 28));
        aoi(ar, *(int*)((nint)entry + 32));
        aoi(ar, *(long*)((nint)entry + 40));
        aoi(ar, *(long*)((nint)entry + 48));
        aoi(ar, *(double*)((nint)entry + 56));
        aoi(ar, *(double*)((nint)entry + 64));
    }
    internal static unsafe void bey(ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, CArchive* ar) {
        api(ar, (ATL.r*)entry);
        api(ar, (ATL.r*)((nint)entry + 4));
        api(ar, (ATL.r*)((nint)entry + 8));
        api(ar, (ATL.r*)((nint)entry + 12));
        api(ar, (ATL.r*)((nint)entry + 16));
        aok(ar, (int*)((nint)entry + 20));
        aok(ar, (int*)((nint)entry + 24));
        aok(ar, (int*)((nint)entry + 28));
        aok(ar, (int*)((nint)entry + 32));
        aok(ar, (long*)((nint)entry + 40));
        aok(ar, (long*)((nint)entry + 48));
        aok(ar, (double*)((nint)entry + 56));
        aok(ar, (double*)((nint)entry + 64));
    }
    internal static unsafe void* bfd(ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, uint flags) {
        bfc(entry);
        if ((flags & 1u) != 0u) {
            delete((void*)entry, 72u);
        }
        return (void*)entry;
    }
    internal static unsafe void bfg(fl* list) {
        fl.CNode* node = (fl.CNode*)*(int*)((nint)list + 4);
        if (node != null) {
            do {
                node = (fl.CNode*)*(int*)node;
            } while (node != null);
        }
        *(int*)((nint)list + 12) = 0;
        *(int*)((nint)list + 16) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 4) = 0;
        boi(*(int*)((nint)list + 20));
        *(int*)((nint)list + 20) = 0;
    }
    internal static unsafe void bfj(CArchive* ar, ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME** pElements, int nCount) {
        if ((nCount != 0) && (pElements == null)) {
            AfxThrowInvalidArgException();
        }
        uint remaining = (uint)nCount;
        ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME** cursor = pElements;
        if ((*(int*)((nint)ar + 24) & 1) == 0) {
            while (remaining > 0u) {
                uint chunk = remaining >= 536870911u ? 536870911u : remaining;
                bol(ar, (void*)cursor, chunk * 4u);
                remaining = remaining - chunk;
                cursor = (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME**)((int)(chunk * 4u) + (nint)cursor);
            }
            return;
        }
        while (remaining > 0u) {
            uint chunk = remaining >= 536870911u ? 536870911u : remaining;
            uint byteCount = chunk * 4u;
            if (bom(ar, (void*)cursor, byteCount) != byteCount) {
                AfxThrowArchiveException(3, 0);
                return;
            }
            remaining = remaining - chunk;
            cursor = (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME**)((int)(chunk * 4u) + (nint)cursor);
        }
    }
    internal static unsafe CRuntimeClass* bfp() {
        return btl();
    }
    #endregion
    #region JalmeTraDravilixImapSRSourcePSTToImapMailboxMapPage.cpp
    internal static unsafe void bfu(CDravilixImapSRSourcePSTToImapMailboxMapPage* page, CDataExchange* pDX) {
        DDX_Text(pDX, 1051, (ATL.r*)((nint)page + 8688));
        DDX_Control(pDX, 1054, (CWnd*)((nint)page + 8696));
        DDX_Text(pDX, 1055, (ATL.r*)((nint)page + 11560));
        DDX_Control(pDX, 1058, (CWnd*)((nint)page + 11568));
    }
    internal static unsafe AFX_MSGMAP* bfv(CDravilixImapSRSourcePSTToImapMailboxMapPage* page) {
        return bfw();
    }
    internal static unsafe int bfz(CDravilixImapSRSourcePSTToImapMailboxMapPage* page) {
        *(sbyte*)((nint)page + 8664) = 1;
        return bti((CPropertyPage*)page);
    }
    internal static unsafe void bgc(CDravilixImapSRSourcePSTToImapMailboxMapPage* page, [MarshalAs(UnmanagedType.U1)] bool bIsEnableStopButton) {
        if (bIsEnableStopButton) {
            bpy(bpz((CWnd*)page, 1019), 0);
            bpy(bpz((CWnd*)page, 1012), 0);
            bpy(bpz((CWnd*)page, 1031), 0);
            bpy(bpz((CWnd*)page, 1034), 0);
            bqv(bpz((CWnd*)page, 1049), 5);
        }
        else {
            bpy(bpz((CWnd*)page, 1019), 1);
            bpy(bpz((CWnd*)page, 1012), 1);
            bpy(bpz((CWnd*)page, 1031), 1);
            bpy(bpz((CWnd*)page, 1034), 1);
            bqv(bpz((CWnd*)page, 1049), 0);
        }
        bool enableSheetButtons = !bIsEnableStopButton;
        CDravilixSimplePropertySheet* sheet = (CDravilixSimplePropertySheet*)bsj(GetParent((HWND__*)*(int*)((nint)page + 32)));
        bpy(bpz((CWnd*)sheet, 12323), enableSheetButtons ? 1 : 0);
        bpy(bpz((CWnd*)sheet, 12324), enableSheetButtons ? 1 : 0);
        bpy(bpz((CWnd*)sheet, 2), enableSheetButtons ? 1 : 0);
        CMenu* systemMenu = btg(GetSystemMenu((HWND__*)*(int*)((nint)sheet + 32), 0));
        if (systemMenu != null) {
            if (enableSheetButtons) {
                EnableMenuItem((HMENU__*)*(int*)((nint)systemMenu + 4), 61536u, 0u);
            }
            else {
                EnableMenuItem((HMENU__*)*(int*)((nint)systemMenu + 4), 61536u, 2u);
            }
        }
    }
    internal static unsafe void bgk(CDravilixImapSRSourcePSTToImapMailboxMapPage* page, ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE) {
        bool inBoxChecked = SendMessageW((HWND__*)*(int*)((nint)page + 8728), 240u, 0u, 0) == 1;
        bmq((ATL.r*)refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE, (ATL.r*)((nint)page + 8688));
        *(int*)((nint)refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE + 4) = *(int*)((nint)page + 8692);
        *(bool*)((nint)refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE + 8) = inBoxChecked;
        bmq((ATL.r*)((nint)refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE + 12), (ATL.r*)((nint)page + 11560));
        *(int*)((nint)refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE + 16) = *(int*)((nint)page + 11564);
    }
    internal static unsafe void bgp(CDravilixImapSRSourcePSTToImapMailboxMapPage* page, int bIsEnable) {
        if (bIsEnable == 1) {
            bpy(bpz((CWnd*)page, 1055), 1);
            bpy(bpz((CWnd*)page, 1057), 1);
        }
        else {
            bpy(bpz((CWnd*)page, 1055), 0);
            bpy(bpz((CWnd*)page, 1057), 0);
        }
    }
    internal static unsafe void bgq(CDravilixImapSRSourcePSTToImapMailboxMapPage* page) {
        int enable = SendMessageW((HWND__*)*(int*)((nint)page + 8728), 240u, 0u, 0) == 1 ? 1 : 0;
        bgp(page, enable);
    }
    internal static unsafe CRuntimeClass* bgs() {
        return btl();
    }
    #endregion
    #region JalmeTraStatusPage.cpp
    internal static unsafe void bgx(CDravilixImapSRStatusPage* page, CDataExchange* pDX) {
    }
    internal static unsafe int bgz(CDravilixImapSRStatusPage* page) {
        CDravilixImapSRSheet* sheet = (CDravilixImapSRSheet*)bsj(GetParent((HWND__*)*(int*)((nint)page + 32)));
        bmq((ATL.r*)((nint)page + 9536), (ATL.r*)((nint)sheet + 40260));
        PostMessageW((HWND__*)*(int*)((nint)sheet + 32), 1136u, 0u, 5);
        if (!bhc(page)) {
            return -1;
        }
        return btj((CBCGPPropertyPage*)page);
    }
    internal static unsafe int bha(CDravilixImapSRStatusPage* page) {
        PostMessageW((HWND__*)*(int*)((nint)bsj(GetParent((HWND__*)*(int*)((nint)page + 32))) + 32), 1136u, 0u, 3);
        return bti((CPropertyPage*)page);
    }
    internal static unsafe CRuntimeClass* bhh() {
        return bug();
    }
    #endregion
    #region CDravilixPropertyWindowLeft.cpp
    internal static unsafe void bhm(CDravilixPropertyWindowLeft* window, CDataExchange* pDX) {
        DDX_Control(pDX, 1086, (CWnd*)((nint)window + 4160));
    }
    internal static unsafe AFX_MSGMAP* bhn(CDravilixPropertyWindowLeft* window) {
        return bho();
    }
    internal static unsafe void bhq(CDravilixPropertyWindowLeft* window) {
    }
    internal static unsafe void bhr(CDravilixPropertyWindowLeft* window) {
    }
    internal static unsafe void bhs(CDravilixPropertyWindowLeft* window, uint colorBackgroun, int iBitMapID) {
        if (iBitMapID != 0) {
            *(int*)((nint)window + 4640) = iBitMapID;
            buc((CBCGPDialog*)window, colorBackgroun, 1);
            if (bhu((CBitmap*)((nint)window + 4632), (uint)(*(int*)((nint)window + 4640))) == 0) {
                *(int*)((nint)window + 4640) = 0;
            }
        }
    }
    internal static unsafe int bhu(CBitmap* bitmap, uint nIDResource) {
        ushort resourceId = (ushort)nIDResource;
        return bub((CGdiObject*)bitmap, (void*)LoadBitmapW(AfxFindResourceHandle(resourceId, 2), resourceId));
    }
    internal static unsafe ST_BUTTON_PRPPERTY* bhx(ST_BUTTON_PRPPERTY* property) {
        *(int*)property = 16777215;
        *(int*)((nint)property + 4) = 15420;
        *(int*)((nint)property + 8) = 12357692;
        *(int*)((nint)property + 12) = 15391129;
        *(int*)((nint)property + 20) = 0;
        *(int*)((nint)property + 24) = 0;
        *(int*)((nint)property + 16) = 0;
        *(int*)((nint)property + 28) = 0;
        return property;
    }
    internal static unsafe CRuntimeClass* bhy() {
        return bug();
    }
    #endregion
    #region pelsaniaCDravilixSimpleDialog.cpp
    internal static unsafe AFX_MSGMAP* bie(CDravilixSimpleDialog* dialog) {
        return bif();
    }
    internal static unsafe void bii(CDravilixSimpleDialog* dialog, int bIsSetTopBoderLine, int bIsSetBottomBoderLine, int iLineHight, uint clrBoderColor, int iBotomLineMargine) {
        *(int*)((nint)dialog + 4296) = iBotomLineMargine;
        if (bIsSetTopBoderLine != 0 || bIsSetBottomBoderLine != 0) {
            if (iLineHight >= 1) {
                *(int*)((nint)dialog + 4288) = bIsSetTopBoderLine;
                *(int*)((nint)dialog + 4292) = bIsSetBottomBoderLine;
                *(int*)((nint)dialog + 4300) = iLineHight;
                uint oldBrush = (uint)(*(int*)((nint)dialog + 4304));
                if (oldBrush != 0u) {
                    DeleteObject(oldBrush);
                }
                *(int*)((nint)dialog + 4304) = (int)CreateSolidBrush(clrBoderColor);
            }
        }
    }
    internal static unsafe HBRUSH__* bil(CDravilixSimpleDialog* dialog, CDC* pDC, CWnd* pWnd, uint nCtlColor) {
        if (nCtlColor == 6u) {
            if (*(int*)((nint)dialog + 4288) == 1 && bum(pWnd) == 1086) {
                bsn(pDC, 1);
                return (HBRUSH__*)*(int*)((nint)dialog + 4304);
            }
            if (*(int*)((nint)dialog + 4292) == 1 && bum(pWnd) == 1087) {
                bsn(pDC, 1);
                return (HBRUSH__*)*(int*)((nint)dialog + 4304);
            }
        }
        return bua((CBCGPDialog*)dialog, pDC, pWnd, nCtlColor);
    }
    #endregion
    #region pelsaniaCDravilixSimplePropertyPage.cpp
    internal static unsafe AFX_MSGMAP* bit(CDravilixSimplePropertyPage* page) {
        return biu();
    }
    internal static unsafe HBRUSH__* biw(CDravilixSimplePropertyPage* page, CDC* pDC, CWnd* pWnd, uint nCtlColor) {
        return buu((CBCGPPropertyPage*)page, pDC, pWnd, nCtlColor);
    }
    internal static unsafe CRuntimeClass* bix() {
        return bvg();
    }
    #endregion
    #region pelsaniaCDravilixSimplePropertySheet.cpp
    internal static unsafe void bjd(CDravilixSimplePropertySheet* sheet, int bIsSetTopBoderLine, int bIsSetBottomBoderLine, int iLineHight, uint clrBoderColor) {
        if (bIsSetTopBoderLine != 0 || bIsSetBottomBoderLine != 0) {
            if (iLineHight >= 1) {
                *(int*)((nint)sheet + 34460) = bIsSetTopBoderLine;
                *(int*)((nint)sheet + 34464) = bIsSetBottomBoderLine;
                *(int*)((nint)sheet + 34468) = iLineHight;
                uint oldBrush = (uint)(*(int*)((nint)sheet + 34472));
                if (oldBrush != 0u) {
                    DeleteObject(oldBrush);
                }
                *(int*)((nint)sheet + 34472) = (int)CreateSolidBrush(clrBoderColor);
            }
        }
    }
    internal static unsafe void bje(CDravilixSimplePropertySheet* sheet, int iBitMapID, int iBoderWidth, uint clrBoderColor) {
        *(int*)((nint)sheet + 34408) = iBitMapID;
        if (iBitMapID != 0 && iBoderWidth >= 2) {
            *(int*)((nint)sheet + 35428) = iBoderWidth;
            *(int*)((nint)sheet + 35424) = (int)clrBoderColor;
        }
    }
    internal static unsafe AFX_MSGMAP* bjg(CDravilixSimplePropertySheet* sheet) {
        return bjh();
    }
    internal static unsafe HBRUSH__* bji(CDravilixSimplePropertySheet* sheet, CDC* pDC, CWnd* pWnd, uint nCtlColor) {
        if (nCtlColor == 6u) {
            if (*(int*)((nint)sheet + 34460) == 1 && bum(pWnd) == 1086) {
                bsn(pDC, 1);
                return (HBRUSH__*)*(int*)((nint)sheet + 34472);
            }
            if (*(int*)((nint)sheet + 34464) == 1 && bum(pWnd) == 1087) {
                bsn(pDC, 1);
                return (HBRUSH__*)*(int*)((nint)sheet + 34472);
            }
        }
        return bvd((CBCGPPropertySheet*)sheet, pDC, pWnd, nCtlColor);
    }
    internal static unsafe void bjl(CDravilixSimplePropertySheet* sheet) {
        CBCGPPropSheetBtn* cancelButton = (CBCGPPropSheetBtn*)AfxDynamicDownCast(bsp(), (CObject*)bpz((CWnd*)sheet, 2));
        CBCGPPropSheetBtn* nextButton = (CBCGPPropSheetBtn*)bpz((CWnd*)sheet, 12324);
        CBCGPPropSheetBtn* backButton = (CBCGPPropSheetBtn*)bpz((CWnd*)sheet, 12323);
        CBCGPPropSheetBtn* finishButton = (CBCGPPropSheetBtn*)bpz((CWnd*)sheet, 12325);
        CBCGPPropSheetBtn* helpButton = (CBCGPPropSheetBtn*)AfxDynamicDownCast(bsp(), (CObject*)bpz((CWnd*)sheet, 9));
        if (cancelButton != null) {
            buq((CBCGPButton*)cancelButton, (uint)(*(int*)((nint)sheet + 35544)), 1, 0);
            bso((CBCGPButton*)cancelButton, (uint)(*(int*)((nint)sheet + 35536)));
            bup((CBCGPButton*)cancelButton, (uint)(*(int*)((nint)sheet + 35540)));
        }
        if (nextButton != null) {
            buq((CBCGPButton*)nextButton, (uint)(*(int*)((nint)sheet + 35448)), 1, 0);
            bso((CBCGPButton*)nextButton, (uint)(*(int*)((nint)sheet + 35440)));
            bup((CBCGPButton*)nextButton, (uint)(*(int*)((nint)sheet + 35444)));
        }
        if (backButton != null) {
            buq((CBCGPButton*)backButton, (uint)(*(int*)((nint)sheet + 35480)), 1, 0);
            bso((CBCGPButton*)backButton, (uint)(*(int*)((nint)sheet + 35472)));
            bup((CBCGPButton*)backButton, (uint)(*(int*)((nint)sheet + 35476)));
        }
        if (finishButton != null) {
            buq((CBCGPButton*)finishButton, (uint)(*(int*)((nint)sheet + 35512)), 1, 0);
            bso((CBCGPButton*)finishButton, (uint)(*(int*)((nint)sheet + 35504)));
            bup((CBCGPButton*)finishButton, (uint)(*(int*)((nint)sheet + 35508)));
        }
        if (helpButton != null) {
            buq((CBCGPButton*)helpButton, (uint)(*(int*)((nint)sheet + 35576)), 1, 0);
            bso((CBCGPButton*)helpButton, (uint)(*(int*)((nint)sheet + 35568)));
            bup((CBCGPButton*)helpButton, (uint)(*(int*)((nint)sheet + 35572)));
        }
    }
    internal static unsafe int bjm(CDravilixSimplePropertySheet* sheet, uint wParam, int lParam) {
        int bitmapId = *(int*)((nint)sheet + 34408);
        if (bitmapId > 0) {
            CWnd* leftWindow = (CWnd*)((nint)sheet + 35600);
            if (leftWindow != null && *(int*)((nint)leftWindow + 32) != 0) {
                bhs((CDravilixPropertyWindowLeft*)leftWindow, (uint)(*(int*)((nint)sheet + 35424)), bitmapId);
            }
        }
        CWnd* windowLeft = (CWnd*)((nint)sheet + 35600);
        if (windowLeft != null && *(int*)((nint)windowLeft + 32) != 0) {
            bqv(windowLeft, 5);
        }
        return 0;
    }
    #endregion
    internal static unsafe void delete(void* pointer, void* place, c.__clr_placement_new_t tag) {
    }
    #region Miscellaneous
    internal static unsafe void bjv() {
        _atexit_m((delegate*<void>)(&bjw));
    }
    internal static void bkf(Exception innerException, Exception nestedException) {
        throw new b.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    internal static void bkg(string errorMessage) {
        throw new b.ModuleLoadException(errorMessage);
    }
    internal static void bkg(string errorMessage, Exception innerException) {
        throw new b.ModuleLoadException(errorMessage, innerException);
    }
    internal static void bkh(EventHandler handler) {
        b.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe Guid bki(_GUID* guid) {
        Guid result = new Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
        return result;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code() {
        uint reason = __scrt_native_dllmain_reason;
        if (reason == 0 || reason == 1) {
            return false;
        }
        return true;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe int bkl(void* cookie) {
        GC.KeepAlive((object)int.MaxValue);
        return 0;
    }
    [System.Security.SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool bko() {
        return (bkm() && !amd) || (bkn() && !amk && (int)__scrt_current_native_startup_state == 0);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool bkp() {
        return amb;
    }
    internal static void bkr() {
        amf = 0;
    }
    internal static void bks() {
        alz = 0;
    }
    internal static void bkt() {
        ami = false;
    }
    internal static void bku() {
        amj = 0;
    }
    internal static void bkv() {
        amg = 0;
    }
    internal static void bkw() {
        alx = 0;
    }
    internal static void bkx() {
        ama = 0;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe void bkz(b.LanguageSupport* languageSupport) {
        blo((fw*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        bkq();
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void bld(b.LanguageSupport* languageSupport) {
        blo((fw*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        bkh(new EventHandler(bli));
    }
    [System.Security.SecurityCritical]
    internal static void blf() {
        _app_exit_callback();
    }
    [System.Security.SecurityCritical]
    internal static unsafe int blg(void* cookie) {
        _exit_callback();
        amd = false;
        if (amh) {
            _cexit();
            __scrt_current_native_startup_state = 0;
            amh = false;
        }
        amk = false;
        return 0;
    }
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void bli(object sender, EventArgs e) {
        if (amf != 0 && Interlocked.Exchange(ref alz, 1) == 0) {
            bool lastDomain = Interlocked.Decrement(ref ame) == 0;
            blf();
            if (lastDomain) {
                blh();
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    internal static unsafe void blj(b.LanguageSupport* languageSupport, Exception innerException) {
        try {
            bool lastDomain = Interlocked.Decrement(ref ame) == 0;
            blf();
            if (lastDomain) {
                blh();
            }
        }
        catch (Exception nestedException) {
            bkf(innerException, nestedException);
        }
        catch {
            bkf(innerException, null);
        }
    }
    [System.Security.SecurityCritical]
    internal static unsafe b.LanguageSupport* blk(b.LanguageSupport* languageSupport) {
        blq((fw*)languageSupport);
        return languageSupport;
    }
    [System.Security.SecurityCritical]
    internal static unsafe void bll(b.LanguageSupport* languageSupport) {
        blp((fw*)languageSupport);
    }
    #endregion
}
