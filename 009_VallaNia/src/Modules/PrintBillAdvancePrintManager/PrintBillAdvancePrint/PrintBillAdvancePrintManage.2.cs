/*
 * Builds one printed checkout-bill page and appends it to the FixedDocument passed by reference.
 * FillCheckoutPage loads a page template chosen by print type and sets its margin from the class's
 * shared publicInfo. It then goes section by section: title, order rows, accounting-rule amounts,
 * payment lists, member summary, remaining visits, remark and note, code image, stored value and
 * footer. For each section it finds named elements on the page and either writes bill values into
 * them or collapses them, mostly gated by IsPrintOptionEnabled or IsPrintSettingEnabled. The data
 * argument is cast to BillCheckPrintModel and its order data to bill_order_data, so callers must
 * pass that model with order data set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using GarviTro;
using GarviTro.BLL.SystemManagement;
using VallaNia.Common;
using VallaNia.Models.Model;

namespace VallaNia.Modules.PrintBillAdvancePrintManager.PrintBillAdvancePrint
{
  public partial class PrintBillAdvancePrintManage
  {
    /// <summary>
    /// The only output is the page added to the document, plus any effect LoadOrderDetail has. When
    /// the template does not load as a FixedPage, the method returns before touching the document,
    /// so the caller gets no page rather than an empty one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void FillCheckoutPage(ref FixedDocument document, EnumManager.EPrintType printType, object data, int pageIndex, bool appendSuffix)
    {
      Uri pageUri = null;
      // The first template serves every print type except Report_80, which replaces it with its
      // own relative URI before loading.
      pageUri = new Uri((string)GetString(3484), UriKind.Relative);
      if (printType == EnumManager.EPrintType.Report_80)
      {
        pageUri = new Uri((string)GetString(3690), UriKind.Relative);
      }
      FixedPage page = LoadPage(pageUri) as FixedPage;
      if (page == null)
      {
        return;
      }
      SetMargin(page, PublicInfoManager.GetPrintThickNess(publicInfo, 0));

      // Title and order state
      TextBlock titleText = FindElement(page, GetString(532)) as TextBlock;
      // The title text comes from the bill title when one is set, and otherwise from the first
      // company record's name. With the state option on, the order state is either put in its own
      // TextBlock, when the separate option is also on, or appended to the title. State 3 picks
      // one text. Any other state, or missing order data, picks the other.
      if (titleText != null)
      {
        if (!IsNullOrEmptyText(GetBillTitle(data)))
        {
          bool showState = IsPrintOptionEnabled(GetString(3896), GetString(1080));
          bool separateState = IsPrintOptionEnabled(GetString(3952), GetString(1080));
          SetText(titleText, GetBillTitle(data));
          // Example with order state 3: with both options on, the title stays plain and stateText
          // gets GetString(4050) and is made visible. With only showState on, the title becomes
          // the bill title joined with that same text.
          if (showState && separateState)
          {
            TextBlock stateText = FindElement(page, GetString(4022)) as TextBlock;
            if (stateText != null)
            {
              if (GetOrderData(data) != null && GetOrderState(GetOrderData(data)) == 3)
              {
                SetText(stateText, GetString(4050));
              }
              else
              {
                SetText(stateText, GetString(4060));
              }
              SetVisibility(stateText, Visibility.Visible);
            }
          }
          else if (showState && !separateState)
          {
            if (GetOrderData(data) != null && GetOrderState(GetOrderData(data)) == 3)
            {
              SetText(titleText, ConcatText(GetBillTitle(data), GetString(4050)));
            }
            else
            {
              SetText(titleText, ConcatText(GetBillTitle(data), GetString(4060)));
            }
          }
        }
        else
        {
          // This is the fallback for an empty bill title: the first entry of
          // CompanyManager.getGsxxLBList supplies the name. With no entries, the template's own
          // title text stays.
          sys_comp_info company = Enumerable.FirstOrDefault((IEnumerable<sys_comp_info>)((CompanyManager)CreateCompanyManager()).getGsxxLBList());
          if (company != null)
          {
            SetText(titleText, GetCompanyName(company));
          }
        }
      }
      // The suffix is added after the title is settled, so it follows the bill title, the title
      // with state, or the company name alike.
      if (appendSuffix)
      {
        SetText(titleText, ConcatText(GetText(titleText), GetString(1594)));
      }

      // Room
      if (!IsNullOrEmptyText(GetOrderRoomName(GetOrderData(data))) && IsPrintOptionEnabled(GetString(4070), GetString(1080)))
      {
        // The room, customer and member rows each need a non-empty order field and their print
        // option. The panel is made visible before its TextBlock is looked up, so a panel without
        // that TextBlock still shows with its template text.
        WrapPanel roomPanel = FindElement(page, GetString(594)) as WrapPanel;
        if (roomPanel != null)
        {
          SetVisibility(roomPanel, Visibility.Visible);
          TextBlock roomText = FindElement(page, GetString(618)) as TextBlock;
          if (roomText != null)
          {
            SetText(roomText, GetOrderRoomName(GetOrderData(data)));
          }
        }
      }

      // Customer
      if (!IsNullOrEmptyText(GetOrderCustomerName(GetOrderData(data))) && IsPrintOptionEnabled(GetString(4118), GetString(1080)))
      {
        WrapPanel customerPanel = FindElement(page, GetString(692)) as WrapPanel;
        if (customerPanel != null)
        {
          SetVisibility(customerPanel, Visibility.Visible);
          TextBlock customerText = FindElement(page, GetString(644)) as TextBlock;
          if (customerText != null)
          {
            // The gate tests the order's customer name, but the written text comes from
            // GetCustomerText on the whole model.
            SetText(customerText, GetCustomerText(data));
          }
        }
      }

      // Member
      if (!IsNullOrEmptyText(GetOrderMemberCard(GetOrderData(data))) && IsPrintOptionEnabled(GetString(4162), GetString(1080)))
      {
        WrapPanel memberPanel = FindElement(page, GetString(4210)) as WrapPanel;
        if (memberPanel != null)
        {
          SetVisibility(memberPanel, Visibility.Visible);
          TextBlock memberText = FindElement(page, GetString(666)) as TextBlock;
          if (memberText != null)
          {
            // The member row works like the customer row: it is gated on the order's member card,
            // but the text is taken from GetMemberText on the model.
            SetText(memberText, GetMemberText(data));
          }
        }
      }
      // LoadOrderDetail is called once with the order data, after the header rows and ahead of the
      // place, card, deposit and amount rows that read the same model.
      LoadOrderDetail(GetOrderData(data));

      // Room or hand tag
      bool hasPlace = ((bill_order_data)GetOrderData(data)).i_room_pk > 0 || ((bill_order_data)GetOrderData(data)).i_hand_pk > 0;
      // The place row needs a positive room key or hand key; for example, i_room_pk 0 with
      // i_hand_pk 7 still shows it. Unlike the rows above, the panel is collapsed again when its
      // TextBlock is missing.
      if (hasPlace && IsPrintOptionEnabled(GetString(4234), GetString(1080)))
      {
        WrapPanel placePanel = FindElement(page, GetString(4290)) as WrapPanel;
        if (placePanel != null)
        {
          SetVisibility(placePanel, Visibility.Visible);
          TextBlock placeText = FindElement(page, GetString(4324)) as TextBlock;
          if (placeText != null)
          {
            SetText(placeText, GetPlaceText(data));
          }
          else
          {
            SetVisibility(placePanel, Visibility.Collapsed);
          }
        }
      }

      // Card
      WrapPanel cardPanel = FindElement(page, GetString(4360)) as WrapPanel;
      if (cardPanel != null)
      {
        // The card row is shown only for a non-null card text with its option on. Otherwise the
        // panel keeps whatever visibility the template gives it.
        bool showCard = IsPrintOptionEnabled(GetString(4390), GetString(1080));
        if (GetCardText(data) != null && showCard)
        {
          SetVisibility(cardPanel, Visibility.Visible);
          TextBlock cardText = FindElement(page, GetString(4442)) as TextBlock;
          if (cardText != null)
          {
            SetText(cardText, GetCardText(data));
          }
        }
      }

      // Deposit
      WrapPanel depositPanel = FindElement(page, GetString(4474)) as WrapPanel;
      // When the panel exists and the option is on but the deposit TextBlock is missing, the
      // deposit panel and two related panels are all collapsed. With the option off, nothing here
      // changes visibility.
      if (depositPanel != null && IsPrintOptionEnabled(GetString(4504), GetString(1080)))
      {
        TextBlock depositText = FindElement(page, GetString(4548)) as TextBlock;
        if (depositText != null)
        {
          SetText(depositText, GetDepositText(data));
        }
        else
        {
          SetVisibility(depositPanel, Visibility.Collapsed);
          WrapPanel depositDetailPanel = FindElement(page, GetString(4580)) as WrapPanel;
          if (depositDetailPanel != null)
          {
            SetVisibility(depositDetailPanel, Visibility.Collapsed);
          }
          WrapPanel depositExtraPanel = FindElement(page, GetString(4606)) as WrapPanel;
          if (depositExtraPanel != null)
          {
            SetVisibility(depositExtraPanel, Visibility.Collapsed);
          }
        }
      }

      // Bill number, cashier, start time, print time and operator are written without any option
      // check whenever their elements exist. The panel found between them is collapsed whenever
      // present.
      TextBlock billNoText = FindElement(page, GetString(570)) as TextBlock;
      if (billNoText != null)
      {
        SetText(billNoText, GetBillNoText(data));
      }
      TextBlock cashierText = FindElement(page, GetString(1676)) as TextBlock;
      if (cashierText != null)
      {
        SetText(cashierText, GetCashierText(data));
      }
      TextBlock startTimeText = FindElement(page, GetString(4632)) as TextBlock;
      if (startTimeText != null)
      {
        SetText(startTimeText, GetOrderStartTime(GetOrderData(data)));
      }
      WrapPanel hiddenPanel = FindElement(page, GetString(4656)) as WrapPanel;
      if (hiddenPanel != null)
      {
        SetVisibility(hiddenPanel, Visibility.Collapsed);
      }
      TextBlock printTimeText = FindElement(page, GetString(1700)) as TextBlock;
      if (printTimeText != null)
      {
        SetText(printTimeText, GetPrintTimeText(data));
      }
      TextBlock operatorText = FindElement(page, GetString(732)) as TextBlock;
      if (operatorText != null)
      {
        SetText(operatorText, GetOperatorText(data));
      }

      // Accounting rule amounts
      StackPanel rulePanel = FindElement(page, GetString(4678)) as StackPanel;
      // Rule amounts appear only for an order with a non-zero rule key; null or 0 collapses the
      // whole rule panel. In the else branch, each amount row needs both its TextBlock and its
      // panel. It then either gets a value formatted with GetString(894) or has its panel
      // collapsed when its option is off.
      int? ruleKey = ((bill_order_data)GetOrderData(data)).i_accounting_rules_pk;
      if (!ruleKey.HasValue || ruleKey.Value == 0)
      {
        SetVisibility(rulePanel, Visibility.Collapsed);
      }
      else
      {
        WrapPanel ruleAmountPanel = FindElement(page, GetString(4712)) as WrapPanel;
        TextBlock ruleAmountText = FindElement(page, GetString(4738)) as TextBlock;
        if (ruleAmountText != null && ruleAmountPanel != null)
        {
          if (IsPrintOptionEnabled(GetString(4766), GetString(1080)))
          {
            object currentText = GetText(ruleAmountText);
            // This amount is appended to the template's existing text, while the other rule
            // amounts replace their text.
            SetText(ruleAmountText, ConcatText(currentText, GetRuleAmount(data).ToString((string)GetString(894))));
          }
          else
          {
            SetVisibility(ruleAmountPanel, Visibility.Collapsed);
          }
        }

        TextBlock discountText = FindElement(page, GetString(4820)) as TextBlock;
        WrapPanel discountPanel = FindElement(page, GetString(4848)) as WrapPanel;
        if (discountText != null && discountPanel != null)
        {
          if (IsPrintOptionEnabled(GetString(4874), GetString(1080)))
          {
            SetText(discountText, GetDiscountAmount(data).ToString((string)GetString(894)));
          }
          else
          {
            SetVisibility(discountPanel, Visibility.Collapsed);
          }
        }

        TextBlock paidText = FindElement(page, GetString(4926)) as TextBlock;
        WrapPanel paidPanel = FindElement(page, GetString(4952)) as WrapPanel;
        if (paidText != null && paidPanel != null)
        {
          if (IsPrintOptionEnabled(GetString(4976), GetString(1080)))
          {
            SetText(paidText, GetPaidAmount(data).ToString((string)GetString(894)));
          }
          else
          {
            SetVisibility(paidPanel, Visibility.Collapsed);
          }
        }

        TextBlock springText = FindElement(page, GetString(5034)) as TextBlock;
        WrapPanel springPanel = FindElement(page, GetString(5058)) as WrapPanel;
        if (springText != null && springPanel != null)
        {
          // The spring and change rows also require checkout info. Without it they are collapsed
          // even when their option is on.
          if (IsPrintOptionEnabled(GetString(5080), GetString(1080)) && GetCheckoutInfo(data) != null)
          {
            // Spring amounts are shown only when checkout info exists; an unset amount counts as
            // zero.
            decimal springMoney = ((bill_checkout_info)GetCheckoutInfo(data)).f_sprring_money.GetValueOrDefault();
            decimal springDiscount = ((bill_checkout_info)GetCheckoutInfo(data)).f_sprring_yh_money.GetValueOrDefault();
            // Both inputs come from the same checkout info object, and CalculateSpringAmount alone
            // decides how they combine into the printed value.
            SetText(springText, CalculateSpringAmount(springMoney, springDiscount).ToString((string)GetString(894)));
          }
          else
          {
            SetVisibility(springPanel, Visibility.Collapsed);
          }
        }

        TextBlock receivableText = FindElement(page, GetString(5126)) as TextBlock;
        WrapPanel receivablePanel = FindElement(page, GetString(5150)) as WrapPanel;
        if (receivableText != null && receivablePanel != null)
        {
          if (IsPrintOptionEnabled(GetString(5172), GetString(1080)))
          {
            SetText(receivableText, GetReceivableAmount(data).ToString((string)GetString(894)));
          }
          else
          {
            SetVisibility(receivablePanel, Visibility.Collapsed);
          }
        }

        TextBlock changeText = FindElement(page, GetString(5218)) as TextBlock;
        WrapPanel changePanel = FindElement(page, GetString(5244)) as WrapPanel;
        if (changeText != null && changePanel != null)
        {
          // The change row reads GetChangeAmount from the model, but only once checkout info is
          // known to exist.
          if (IsPrintOptionEnabled(GetString(5268), GetString(1080)) && GetCheckoutInfo(data) != null)
          {
            SetText(changeText, GetChangeAmount(data).ToString((string)GetString(894)));
          }
          else
          {
            SetVisibility(changePanel, Visibility.Collapsed);
          }
        }
      }

      // Payments and hand items
      ListBox paymentList = FindElement(page, GetString(5316)) as ListBox;
      // The payment and hand-item lists bind directly to the model's collections; whatever the
      // model holds, null included, is passed to SetItemsSource.
      if (paymentList != null)
      {
        SetItemsSource(paymentList, ((BillCheckPrintModel)data).BillPayments);
      }
      ListBox handItemList = FindElement(page, GetString(5348)) as ListBox;
      if (handItemList != null)
      {
        SetItemsSource(handItemList, ((BillCheckPrintModel)data).BillHandItemInfoList);
      }

      // The two captions get fixed strings. Consumption, prepaid and refund values use the same
      // numeric format string as the rule amounts.
      TextBlock captionText = FindElement(page, GetString(5380)) as TextBlock;
      if (captionText != null)
      {
        SetText(captionText, GetString(5416));
      }
      TextBlock consumeText = FindElement(page, GetString(5426)) as TextBlock;
      if (consumeText != null)
      {
        SetText(consumeText, GetConsumeAmount(data).ToString((string)GetString(894)));
      }
      TextBlock prepaidText = FindElement(page, GetString(5452)) as TextBlock;
      if (prepaidText != null)
      {
        SetText(prepaidText, GetString(894));
        SetText(prepaidText, GetPrepaidAmount(data).ToString((string)GetString(894)));
      }
      TextBlock amountCaptionText = FindElement(page, GetString(5474)) as TextBlock;
      if (amountCaptionText != null)
      {
        SetText(amountCaptionText, GetString(5508));
      }
      TextBlock refundText = FindElement(page, GetString(5518)) as TextBlock;
      if (refundText != null)
      {
        SetText(refundText, GetString(894));
        SetText(refundText, GetRefundAmount(data).ToString((string)GetString(894)));
      }

      // These three template parts are collapsed whenever present; no option or data re-shows them
      // here.
      WrapPanel firstHiddenPanel = FindElement(page, GetString(5542)) as WrapPanel;
      if (firstHiddenPanel != null)
      {
        SetVisibility(firstHiddenPanel, Visibility.Collapsed);
      }
      WrapPanel secondHiddenPanel = FindElement(page, GetString(5562)) as WrapPanel;
      if (secondHiddenPanel != null)
      {
        SetVisibility(secondHiddenPanel, Visibility.Collapsed);
      }
      Grid hiddenGrid = FindElement(page, GetString(5586)) as Grid;
      if (hiddenGrid != null)
      {
        SetVisibility(hiddenGrid, Visibility.Collapsed);
      }

      // Summary
      if (GetSummary(data) == null)
      {
        // Without a summary object, the whole summary grid is hidden. With one, the name is always
        // written, and level, phone, balance and points are each either written or have their
        // panel collapsed, depending on a print setting.
        Grid summaryGrid = FindElement(page, GetString(5612)) as Grid;
        if (summaryGrid != null)
        {
          SetVisibility(summaryGrid, Visibility.Collapsed);
        }
      }
      else
      {
        TextBlock summaryNameText = FindElement(page, GetString(5630)) as TextBlock;
        if (summaryNameText != null)
        {
          SetText(summaryNameText, GetSummaryName(GetSummary(data)));
        }

        if (!IsPrintSettingEnabled(GetString(5654), GetString(1080)))
        {
          WrapPanel levelPanel = FindElement(page, GetString(5696)) as WrapPanel;
          if (levelPanel != null)
          {
            SetVisibility(levelPanel, Visibility.Collapsed);
          }
        }
        else
        {
          TextBlock levelText = FindElement(page, GetString(5714)) as TextBlock;
          if (levelText != null)
          {
            SetText(levelText, GetSummaryLevel(GetSummary(data)));
          }
        }

        if (!IsPrintSettingEnabled(GetString(5734), GetString(1080)))
        {
          WrapPanel phonePanel = FindElement(page, GetString(5784)) as WrapPanel;
          if (phonePanel != null)
          {
            SetVisibility(phonePanel, Visibility.Collapsed);
          }
        }
        else
        {
          TextBlock phoneText = FindElement(page, GetString(5812)) as TextBlock;
          if (phoneText != null)
          {
            SetText(phoneText, GetSummaryPhone(GetSummary(data)));
          }
        }

        if (!IsPrintSettingEnabled(GetString(5842), GetString(1080)))
        {
          WrapPanel balancePanel = FindElement(page, GetString(5892)) as WrapPanel;
          if (balancePanel != null)
          {
            SetVisibility(balancePanel, Visibility.Collapsed);
          }
        }
        else
        {
          TextBlock balanceText = FindElement(page, GetString(5918)) as TextBlock;
          if (balanceText != null)
          {
            // Balance and points are numbers, so they go through the shared format string, while
            // level and phone are written as returned.
            SetText(balanceText, GetSummaryBalance(GetSummary(data)).ToString((string)GetString(894)));
          }
        }

        if (!IsPrintSettingEnabled(GetString(5946), GetString(1080)))
        {
          WrapPanel pointsPanel = FindElement(page, GetString(5998)) as WrapPanel;
          if (pointsPanel != null)
          {
            SetVisibility(pointsPanel, Visibility.Collapsed);
          }
        }
        else
        {
          TextBlock pointsText = FindElement(page, GetString(1822)) as TextBlock;
          if (pointsText != null)
          {
            SetText(pointsText, GetSummaryPoints(GetSummary(data)).ToString((string)GetString(894)));
          }
        }
      }

      // Remaining visits
      if (IsPrintOptionEnabled(GetString(6026), GetString(1080))
        && ((BillCheckPrintModel)data).BillRemainTimesInfoList != null
        && GetCount(((BillCheckPrintModel)data).BillRemainTimesInfoList) > 0)
      {
        // Remaining visits need their option on and a non-null list with at least one entry. Only
        // then is the grid made visible and bound; otherwise it keeps its template visibility.
        Grid remainGrid = FindElement(page, GetString(6090)) as Grid;
        if (remainGrid != null)
        {
          SetVisibility(remainGrid, Visibility.Visible);
          ListBox remainList = FindElement(page, GetString(6124)) as ListBox;
          SetItemsSource(remainList, ((BillCheckPrintModel)data).BillRemainTimesInfoList);
        }
      }

      // Remark and note
      WrapPanel remarkPanel = FindElement(page, GetString(986)) as WrapPanel;
      // Both panels are looked up before either changes. Each is collapsed when its text is empty
      // or its print setting is off, and only otherwise filled.
      WrapPanel notePanel = FindElement(page, GetString(1010)) as WrapPanel;
      if (remarkPanel != null)
      {
        if (IsNullOrEmptyText(GetRemark(data)))
        {
          SetVisibility(remarkPanel, Visibility.Collapsed);
        }
        else if (!IsPrintSettingEnabled(GetString(1114), GetString(1080)))
        {
          SetVisibility(remarkPanel, Visibility.Collapsed);
        }
        else
        {
          TextBlock remarkText = FindElement(page, GetString(1160)) as TextBlock;
          if (remarkText != null)
          {
            SetText(remarkText, GetRemark(data));
          }
        }
      }
      if (notePanel != null)
      {
        if (IsNullOrEmptyText(GetNote(data)))
        {
          SetVisibility(notePanel, Visibility.Collapsed);
        }
        else if (!IsPrintSettingEnabled(GetString(1032), GetString(1080)))
        {
          SetVisibility(notePanel, Visibility.Collapsed);
        }
        else
        {
          TextBlock noteText = FindElement(page, GetString(1090)) as TextBlock;
          if (noteText != null)
          {
            SetText(noteText, GetNote(data));
          }
        }
      }

      // Code image
      string codeText = (string)BuildCodeText(GetString(2994), codeValue);
      if (codeText != null)
      {
        Image codeImage = FindElement(page, GetString(6172)) as Image;
        if (codeImage != null)
        {
          SetVisibility(codeImage, Visibility.Visible);
          SetImageSource(codeImage, CreateCodeImage(codeText));
        }
      }
      // The page gets a fixed height of 5000 WPF units of 1/96 inch, about 52 inches, rather than
      // one measured from its content.
      SetHeight(page, 5000d);

      // Stored value
      if (GetStoredValueInfo(data) != null)
      {
        // The stored-value grid is shown only when the model carries that info. The card number
        // and formatted balance are written from the same object.
        Grid storedValueGrid = FindElement(page, GetString(6204)) as Grid;
        if (storedValueGrid != null)
        {
          SetVisibility(storedValueGrid, Visibility.Visible);
        }
        TextBlock storedCardText = FindElement(page, GetString(6220)) as TextBlock;
        if (storedCardText != null)
        {
          SetText(storedCardText, GetStoredCardNo(GetStoredValueInfo(data)));
        }
        TextBlock storedBalanceText = FindElement(page, GetString(6256)) as TextBlock;
        if (storedBalanceText != null)
        {
          SetText(storedBalanceText, GetStoredBalance(GetStoredValueInfo(data)).ToString((string)GetString(894)));
        }
      }

      // Footer
      TextBlock footerText = FindElement(page, GetString(6292)) as TextBlock;
      // Footer text is written only when the element exists and the footer is non-empty; every
      // other case takes the collapse branch.
      if (footerText != null && !IsNullOrEmptyText(GetFooter(data)))
      {
        SetText(footerText, GetFooter(data));
      }
      else
      {
        SetVisibility(footerText, Visibility.Collapsed);
      }

      // The finished page is wrapped in a new PageContent and appended to the document's page
      // collection, so each successful call adds exactly one page at the end.
      PageContent content = new PageContent();
      SetPageChild(content, page);
      AddPageContent(GetPages(document), content);
    }
  }
}
