/*
 * The four kinds of garbage and money. A kind's number is its slot in GarbageDataBase.GarbageList
 * and in the garbage and bin tables: 0 recyclable (bin sprite LaJiTong-02), 1 kitchen (03),
 * 2 harmful (01), 3 other (04), as WarehousePanel, EverydayPanel and LackingGarbage read the
 * slots. Money, 4, is the daily tasks' item id for a money reward and has no slot. The code names
 * the same four kinds in three ways, so the English and Chinese names are kept as aliases.
 */
public enum GarbageType
{
    KeHui = 0,
    ChuYu = 1,
    YouHai = 2,
    QiTa = 3,
    Money = 4,

    // as EverydayTask names them
    Recyclable = KeHui,
    Kitchen = ChuYu,
    Toxic = YouHai,
    other = QiTa,

    // as MarketPanel names them
    可回收 = KeHui,
    储运 = ChuYu,
    有害 = YouHai,
    其他 = QiTa,
}
