using System;
using System.Collections.Generic;
using System.Linq;
using Evtelio;
using Evtelio.UI;
using Services.VO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On each selection screen root: loads the items of its screen's kind and shows them a page at
/// a time in its item slots. A tapped item opens the screen that follows it.
/// </summary>
public class VideoPager : MonoBehaviour
{
    public enum ContentKind
    {
        Videos,
        Categories,
        Coasters,
        Tickets,
        Vouchers,
    }

    [SerializeField] private ContentKind kind = ContentKind.Videos;

    /// <summary>
    /// Item slots in page order; when empty, the lanroLia_VideoObjectClick children are used.
    /// </summary>
    [SerializeField] private List<lanroLia_VideoObjectClick> slots = new List<lanroLia_VideoObjectClick>();

    private int filterId = -1;
    private List<BaseVO> items = new List<BaseVO>();
    private int currentPage;

    public int CurrentPage
    {
        get { return currentPage; }
    }

    public int PageCount
    {
        get { return Math.Max(1, (items.Count + Slots.Count - 1) / Math.Max(1, Slots.Count)); }
    }

    private List<lanroLia_VideoObjectClick> Slots
    {
        get
        {
            if (slots.Count == 0)
                slots.AddRange(GetComponentsInChildren<lanroLia_VideoObjectClick>(true));
            return slots;
        }
    }

    /// <summary>
    /// Reads the items. Videos arriving from CategorySelection and tickets arriving from
    /// CoasterSelection are filtered by the item tapped there (DataTransferController.contentID);
    /// arriving from MainMenue shows all, returning from a detail screen keeps the filter and the
    /// page.
    /// </summary>
    public void loadData()
    {
        MenuSwitcher.Screen from = MenuSwitcher.Instance.CurrentScreen;
        if ((kind == ContentKind.Videos && from == MenuSwitcher.Screen.CategorySelection)
            || (kind == ContentKind.Tickets && from == MenuSwitcher.Screen.CoasterSelection))
            filterId = DataTransferController.Instance.contentID;
        else if (from == MenuSwitcher.Screen.MainMenue)
            filterId = -1;

        Evtelio.Services.ServiceProxy proxy = EvtelioGame.Instance.ServiceProxy;
        IEnumerable<BaseVO> loaded = null;
        switch (kind)
        {
            case ContentKind.Videos:
                List<ProductVO> products = VideoSetup.Instance.CurrentProducts;
                if (products != null)
                    loaded = products.Where(p => filterId < 0 || (p.Categories != null && p.Categories.Contains(filterId))).Cast<BaseVO>();
                break;
            case ContentKind.Categories:
                loaded = proxy.AvailableCategories;
                break;
            case ContentKind.Coasters:
                loaded = proxy.AvailableCoasters;
                break;
            case ContentKind.Tickets:
                if (proxy.AvailableTickets != null)
                    loaded = proxy.AvailableTickets.Where(t => filterId < 0 || t.Coaster == filterId).Cast<BaseVO>();
                break;
            case ContentKind.Vouchers:
                if (Evtelio.Utils.Filesystem.FileExists(proxy.LocalDataPath, Const.Cache.VoucherFilename))
                    loaded = Evtelio.Utils.Filesystem.LoadJson<List<VoucherVO>>(proxy.LocalDataPath, Const.Cache.VoucherFilename);
                break;
        }

        items = loaded != null ? loaded.ToList() : new List<BaseVO>();
    }

    /// <summary>
    /// Shows the current page again. With refresh, slots get their data set again even when they
    /// already hold the same item (so titles and images reload).
    /// </summary>
    public void ShowPageImmediate(bool refresh)
    {
        ShowPageImmediate(currentPage, refresh);
    }

    public void ShowPageImmediate(int page, bool refresh)
    {
        currentPage = Mathf.Clamp(page, 0, PageCount - 1);
        lanroLia_SwipeToSelect swipe = GetComponentInChildren<lanroLia_SwipeToSelect>(true);

        for (int i = 0; i < Slots.Count; i++)
        {
            int index = currentPage * Slots.Count + i;
            lanroLia_VideoObjectClick slot = Slots[i];
            bool used = index < items.Count;
            slot.gameObject.SetActive(used);
            slot.assignSwipeControl = swipe;
            if (!used || (!refresh && slot.videoInfo == items[index]))
                continue;

            slot.videoInfo = items[index];
            BaseViewObject view = slot.GetComponent<BaseViewObject>();
            if (view != null)
            {
                view.Data = items[index];
            }
            else
            {
                Text title = slot.GetComponentInChildren<Text>(true);
                if (title != null)
                    title.text = TitleOf(items[index]);
                ShowImage(slot, items[index]);
                MoveBasedOnTextLength move = slot.GetComponentInChildren<MoveBasedOnTextLength>();
                if (move != null && lanroLia_CameraManager.CurrentDeviceUSED == lanroLia_CameraManager.SupportedCameraTypes.MonoScreenCamera)
                    move.Invoke("CheckLength", 0.1f);
            }
        }
    }

    public void NextPage()
    {
        ShowPageImmediate(currentPage + 1, false);
    }

    public void PreviousPage()
    {
        ShowPageImmediate(currentPage - 1, false);
    }

    /// <summary>
    /// A video or ticket becomes VideoSetup's selection and opens its detail screen; a category
    /// or coaster opens the videos or tickets it filters; a voucher opens VoucherDetail.
    /// </summary>
    public void OnItemClicked(BaseVO item)
    {
        if (item is ProductVO)
        {
            VideoSetup.Instance.SelectVideo((ProductVO)item);
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.VideoDetail);
        }
        else if (item is TicketVO)
        {
            VideoSetup.Instance.SelectTicket((TicketVO)item);
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.TicketDetail);
        }
        else if (item is CategoryVO)
        {
            DataTransferController.Instance.setContentIDIndex(((CategoryVO)item).Id);
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.VideoSelection);
        }
        else if (item is CoasterVO)
        {
            DataTransferController.Instance.setContentIDIndex(((CoasterVO)item).Id);
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.TicketSelection);
        }
        else if (item is VoucherVO)
        {
            MenuSwitcher.Instance.SwitchMenu(MenuSwitcher.Screen.VoucherDetail);
        }
    }

    /// <summary>
    /// The slot's image, as ServiceProxy cached it: a video's or ticket's selection image, a
    /// coaster's image. A late answer for an item the slot no longer holds is dropped.
    /// </summary>
    private static void ShowImage(lanroLia_VideoObjectClick slot, BaseVO item)
    {
        string url = null;
        if (item is ProductVO) url = ((ProductVO)item).Images.Selection;
        else if (item is TicketVO) url = ((TicketVO)item).Images.Selection;
        else if (item is CoasterVO) url = ((CoasterVO)item).ImageUrl;
        Image image = slot.GetComponent<Image>();
        if (url == null || image == null)
            return;
        global::Services.ImageLoader.GetImage(url, (global::Services.ImageLoaderResult result) => {
            if (slot.videoInfo == item)
                image.sprite = result.AsSprite();
        });
    }

    private static string TitleOf(BaseVO item)
    {
        if (item is ProductVO) return ((ProductVO)item).Title;
        if (item is TicketVO) return ((TicketVO)item).Title;
        if (item is CategoryVO) return ((CategoryVO)item).Title;
        if (item is CoasterVO) return ((CoasterVO)item).Title;
        if (item is VoucherVO) return ((VoucherVO)item).ContentTitle;
        return string.Empty;
    }
}
