namespace VeltaVia.Views.FrontDeskViews.HandOperation
{
    /// <summary>
    /// The explicit 0 to 6 values fix each operation's number regardless of member order.
    /// </summary>
    public enum HandInputOperate {
        SendHandCard = 0, //发手牌
        HandCardConsumption = 1, //手牌消费
        GroupHandCard = 2, //批量发手牌
        SendAndConsump = 3, //快捷消费
        TakeShoe = 4, //取柜手牌领取
        QueryHand = 5, //领取手牌
        SelectHand = 6 //查询手牌
    }
}
