/// <summary>
/// Values follow declaration order, so inserting or reordering shifts every later member's number.
/// </summary>
public enum ActionType
{
    Shoot, //射击
    Fat, //打麦子
    Fruit, //采果子
    Barbecue, //烤肉
    Soup, //熬煮
    Sleep, //床上
    Window, //窗
    Wash, //洗衣服
    Cloth, //晾衣服
    Dog, //喂猎狗
    HorseEat, //喂马
    HorseWash, //洗马
    DunPai, //盾牌
    FuTou, //套头盔
    Jian, //捡剑
    Shoes1,
    Shoes2,
    Shoes3,
    Head1,
    Head2,
    Head3,
    LianJian, //连剑
    SheJIan, //射剑
    Horse, //给马装护甲
    Exit,
}
