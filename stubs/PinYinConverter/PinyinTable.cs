// Readings of the table's characters, "char:READING[,READING...]" separated by spaces.
namespace Microsoft.International.Converters.PinYinConverter
{
    internal static class PinyinTable
    {
        /// <summary>
        /// The library's ChineseChar knows readings for thousands of characters, while this table
        /// lists only a small set, so any character missing here has no reading in this stub.
        /// </summary>
        internal const string Entries =
            "零:LING2 一:YI1 二:ER4 两:LIANG3 三:SAN1 四:SI4 五:WU3 六:LIU4 七:QI1 八:BA1 九:JIU3 十:SHI2 百:BAI3 千:QIAN1 万:WAN4 " +
            "打:DA3 开:KAI1 关:GUAN1 闭:BI4 设:SHE4 置:ZHI4 电:DIAN4 视:SHI4 影:YING3 音:YIN1 乐:LE4,YUE4 频:PIN2 道:DAO4 " +
            "搜:SOU1 索:SUO3 主:ZHU3 页:YE4 首:SHOU3 应:YING1,YING4 用:YONG4 游:YOU2 戏:XI4 天:TIAN1 气:QI4 新:XIN1 闻:WEN2 " +
            "体:TI3 育:YU4 少:SHAO3,SHAO4 儿:ER2 动:DONG4 画:HUA4 综:ZONG1 艺:YI4 纪:JI4 录:LU4 片:PIAN4,PIAN1 直:ZHI2 播:BO1 " +
            "放:FANG4 暂:ZAN4 停:TING2 返:FAN3 回:HUI2 上:SHANG4 下:XIA4 前:QIAN2 后:HOU4 左:ZUO3 右:YOU4 爱:AI4 奇:QI2,JI1 " +
            "腾:TENG2 讯:XUN4 优:YOU1 酷:KU4 芒:MANG2 果:GUO3 网:WANG3 络:LUO4 信:XIN4 号:HAO4,HAO2 源:YUAN2 空:KONG1,KONG4 " +
            "调:TIAO2,DIAO4 灯:DENG1 台:TAI2 客:KE4 厅:TING1 卧:WO4 室:SHI4 厨:CHU2 房:FANG2 窗:CHUANG1 帘:LIAN2 冰:BING1 箱:XIANG1 " +
            "洗:XI3 衣:YI1 机:JI1 器:QI4 扫:SAO3,SAO4 地:DI4,DE5 的:DE5,DI2,DI4 我:WO3 你:NI3 他:TA1 她:TA1 是:SHI4 不:BU4 了:LE5,LIAO3 " +
            "在:ZAI4 有:YOU3 人:REN2 这:ZHE4 那:NA4 中:ZHONG1,ZHONG4 国:GUO2 大:DA4,DAI4 小:XIAO3 来:LAI2 去:QU4 们:MEN5 到:DAO4 " +
            "说:SHUO1 和:HE2,HE4,HUO2 也:YE3 子:ZI3 时:SHI2 出:CHU1 要:YAO4,YAO1 就:JIU4 得:DE2,DEI3,DE5 可:KE3 能:NENG2 " +
            "家:JIA1 好:HAO3,HAO4 看:KAN4,KAN1 想:XIANG3 过:GUO4 多:DUO1 还:HAI2,HUAN2 没:MEI2,MO4 样:YANG4 么:ME5 只:ZHI3,ZHI1 " +
            "年:NIAN2 月:YUE4 日:RI4 今:JIN1 明:MING2 昨:ZUO2 周:ZHOU1 星:XING1 期:QI1 点:DIAN3 分:FEN1 秒:MIAO3 现:XIAN4 " +
            "全:QUAN2 部:BU4 更:GENG4,GENG1 第:DI4 个:GE4 集:JI2 季:JI4 剧:JU4 喜:XI3 欢:HUAN1 最:ZUI4 热:RE4 门:MEN2 " +
            "推:TUI1 荐:JIAN4 排:PAI2 行:XING2,HANG2 榜:BANG3 历:LI4 史:SHI3 收:SHOU1 藏:CANG2,ZANG4 会:HUI4,KUAI4 员:YUAN2 " +
            "免:MIAN3 费:FEI4 高:GAO1 清:QING1 超:CHAO1 声:SHENG1 亮:LIANG4 度:DU4 模:MO2,MU2 式:SHI4 图:TU2 像:XIANG4 " +
            "长:CHANG2,ZHANG3 重:ZHONG4,CHONG2 着:ZHE5,ZHAO2,ZHUO2 都:DU1,DOU1 便:BIAN4,PIAN2 相:XIANG1,XIANG4 朝:CHAO2,ZHAO1 " +
            "京:JING1 东:DONG1 西:XI1 南:NAN2 北:BEI3 海:HAI3 湖:HU2 江:JIANG1 山:SHAN1 芝:ZHI1 麻:MA2 街:JIE1 熊:XIONG2 " +
            "猫:MAO1 狗:GOU3 小:XIAO3 猪:ZHU1 佩:PEI4 奇:QI2,JI1 王:WANG2 者:ZHE3 荣:RONG2 耀:YAO4 春:CHUN1 夏:XIA4 秋:QIU1 冬:DONG1 " +
            "央:YANG1 卫:WEI4 湖:HU2 浙:ZHE4 苏:SU1 安:AN1 徽:HUI1 深:SHEN1 圳:ZHEN4 广:GUANG3 州:ZHOU1 上:SHANG4 海:HAI3 " +
            "智:ZHI4 能:NENG2 家:JIA1 居:JU1 选:XUAN3 择:ZE2 确:QUE4 定:DING4 取:QU3 消:XIAO1 帮:BANG1 助:ZHU4 问:WEN4 题:TI2 " +
            "答:DA2,DA1 案:AN4 请:QING3 谢:XIE4 再:ZAI4 见:JIAN4 吗:MA5,MA3 呢:NE5,NI2 吧:BA5 啊:A1,A5";
    }
}
