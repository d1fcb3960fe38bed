/*
 * A dialog that looks up ticket holders whose name or telephone contains the typed keyword. It
 * loads every ticket record for each match and splits the records into unused (status 0) and used
 * lists, which are bound through change-notifying properties. Search runs from the button or from
 * the Return key. Save accepts one selected unused record into the public SelectRecordModel field
 * and closes the window; Cancel closes it without setting that field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using FenteTia.Template;
using GarviTro;
using GarviTro.BLL.TicketManagement;
using VeltaVia.Views.FrontDeskViews.GuestRoomWindow;

namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    public partial class RicketWriteOffWindow : WindowBase
    {
        /// <summary>
        /// Replaced wholesale by the search rather than mutated. List&lt;T&gt; raises no collection
        /// events, so only a property assignment makes the bound view update.
        /// </summary>
        private List<TicketRecordModelClass> notUsedTicketRecordList;

        public List<TicketRecordModelClass> NotUsedTicketRecordList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return notUsedTicketRecordList;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                notUsedTicketRecordList = value;
                OnPropertyChanged(nameof(NotUsedTicketRecordList));
            }
        }

        private List<TicketRecordModelClass> usedTicketRecordList;

        public List<TicketRecordModelClass> UsedTicketRecordList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return usedTicketRecordList;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                usedTicketRecordList = value;
                OnPropertyChanged(nameof(UsedTicketRecordList));
            }
        }

        private TicketRecordModelClass selectNotUsedTicketRecordModel;

        public TicketRecordModelClass SelectNotUsedTicketRecordModel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return selectNotUsedTicketRecordModel;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                selectNotUsedTicketRecordModel = value;
                OnPropertyChanged(nameof(SelectNotUsedTicketRecordModel));
            }
        }

        /// <summary>
        /// A public field, not a property, so it raises no notification. It stays null unless Save
        /// succeeds, which lets code reading it after the window closes tell a confirmed choice
        /// from a cancel.
        /// </summary>
        public ticket_record_surface SelectRecordModel;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RicketWriteOffWindow()
        {
            // Backing fields are set directly, so no change event fires. The lists start empty
            // rather than null, so bindings have something to show before any search.
            notUsedTicketRecordList = new List<TicketRecordModelClass>();
            usedTicketRecordList = new List<TicketRecordModelClass>();
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BtnSearch_Click(object e, RoutedEventArgs i)
        {
            // An empty keyword stops here with a prompt. Whitespace is not empty and will still
            // search.
            string keyword = tzxTextBoxExSearch.Text;
            if (string.IsNullOrEmpty(keyword))
            {
                MessageBoxHelper.Show("Please enter a name or telephone number.", "Prompt");
            }
            else
            {
                // If there are no ticket infos at all, the method returns without touching the
                // lists, so earlier results stay on screen.
                List<ticket_infor_surface> ticketInforList = TicketInfoManager.Instance.GetTicketInforList();
                if (ticketInforList == null || !(ticketInforList.Count > 0))
                {
                    return;
                }

                // string.Contains is ordinal and case-sensitive, so the keyword "ann" does not
                // match "Ann". A null name or telephone is skipped instead of throwing.
                ticketInforList = ticketInforList.Where(t => (t.v_name != null && t.v_name.Contains(keyword)) || (t.v_telephone != null && t.v_telephone.Contains(keyword))).ToList();
                List<TicketRecordModelClass> unusedRecords = new List<TicketRecordModelClass>();
                List<TicketRecordModelClass> usedRecords = new List<TicketRecordModelClass>();
                // When the filter matches nobody, this branch is skipped and the previous result
                // lists remain bound instead of being cleared.
                if (ticketInforList != null && ticketInforList.Count > 0)
                {
                    TicketRecordModelClass item;
                    foreach (ticket_infor_surface ticketInfo in ticketInforList)
                    {
                        // One lookup per matching holder, keyed by its pk. Holders with no records
                        // add nothing.
                        List<ticket_record_surface> ticketRecordList = TicketInfoManager.Instance.GetTicketRecordList(ticketInfo.pk);
                        if (ticketRecordList == null || !(ticketRecordList.Count > 0))
                        {
                            continue;
                        }

                        foreach (ticket_record_surface ticketRecord in ticketRecordList)
                        {
                            // Status 0 counts as unused; every other status value lands in the
                            // used unusedRecords.
                            if (ticketRecord.i_status == 0)
                            {
                                item = new TicketRecordModelClass();
                                item.TicketRecordModel = ticketRecord;
                                item.State = "Unused";
                                unusedRecords.Add(item);
                            }
                            else
                            {
                                item = new TicketRecordModelClass();
                                item.TicketRecordModel = ticketRecord;
                                item.State = "Used";
                                usedRecords.Add(item);
                            }
                        }
                    }

                    // Both lists are assigned only after every holder is processed, so the view
                    // updates once per search.
                    NotUsedTicketRecordList = unusedRecords;
                    UsedTicketRecordList = usedRecords;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveBtn_Click(object e, RoutedEventArgs i)
        {
            // Save succeeds only if a record is selected and its status is not 1.
            if (SelectNotUsedTicketRecordModel == null || SelectNotUsedTicketRecordModel.TicketRecordModel == null)
            {
                MessageBoxHelper.Show("Please select an unused ticket.", "Prompt");
            }
            else if (SelectNotUsedTicketRecordModel.TicketRecordModel != null && SelectNotUsedTicketRecordModel.TicketRecordModel.i_status == 1)
            {
                MessageBoxHelper.Show("This ticket has already been used.", "Prompt");
            }
            else
            {
                // Storing the record before Close means it is already set by the time any close
                // handling runs.
                SelectRecordModel = SelectNotUsedTicketRecordModel.TicketRecordModel;
                Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelBtn_Click(object e, RoutedEventArgs i)
        {
            // SelectRecordModel is left as it was, null unless an earlier Save set it.
            Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TzxTextBoxExSearch_KeyDown(object e, KeyEventArgs i)
        {
            if (i.Key == Key.Return)
            {
                // The handler ignores both arguments, so passing nulls is enough to reuse the
                // search logic.
                BtnSearch_Click(null, null);
            }
        }
    }
}
