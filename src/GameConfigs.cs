/*
 * Keeps the dress-up state as integer choices in two dictionaries keyed by part name: one for the
 * outfit and one for the necklace. The constructor seeds every key, and the clear methods write
 * fixed values back through the indexer.
 */
using System.Collections.Generic;

/// <summary>
/// 游戏配置 由所有字典数据组成
/// </summary>
public class GameConfigs : SingleTon<GameConfigs>
{

    /// <summary>
    /// Keys into elissaData. Each key's value is the currently chosen item number for that part.
    /// </summary>
    public const string elissaGlass     = "glass";
    public const string elissaTop       = "top";
    public const string elissaBottom    = "bottom";
    public const string elissaHair      = "hair";
    public const string elissaShoes     = "shoes";
    public const string elissaLip       = "lip";
    public const string elissaEyeshadow = "eyeshadow";

    /// <summary>
    /// 艾丽莎的服装数据相关 关键不同部分则为不同类中的key
    /// </summary>
    public Dictionary<string, int> elissaData = new Dictionary<string, int>();

    public const string necklaceChain   = "chain";
    public const string necklaceCrystal = "crystal";
    public const string necklaceDizuo   = "dizuo";
    /// <summary>
    /// 项链装扮数据
    /// </summary>
    public Dictionary<string, int> necklaceData = new Dictionary<string, int>();

    /// <summary>
    /// Dictionary.Add throws if a key is repeated, so each constant must be distinct. Glass and
    /// shoes start at 0; every other outfit part starts at 1.
    /// </summary>
    public GameConfigs() {
        elissaData.Add(elissaGlass, 0);
        elissaData.Add(elissaTop, 1);
        elissaData.Add(elissaBottom, 1);
        elissaData.Add(elissaHair, 1);
        elissaData.Add(elissaShoes, 0);
        elissaData.Add(elissaLip, 1);
        elissaData.Add(elissaEyeshadow, 1);

        necklaceData.Add(necklaceChain, 2);
        necklaceData.Add(necklaceCrystal, 1);
        necklaceData.Add(necklaceDizuo, 1);

    }


    /// <summary>
    /// The indexer overwrites existing keys and never throws. These values match the constructor's
    /// outfit defaults.
    /// </summary>
    public void clearElissaData()
    {
        elissaData[elissaGlass] = 0;
        elissaData[elissaTop] = 1;
        elissaData[elissaBottom] = 1;
        elissaData[elissaHair] = 1;
        elissaData[elissaShoes] = 0;
        elissaData[elissaLip] = 1;
        elissaData[elissaEyeshadow] = 1;
    }


    /// <summary>
    /// Writes 1 to all three necklace keys.
    /// </summary>
    public void clearNecklaceData()
    {
        necklaceData[necklaceChain] = 1;
        necklaceData[necklaceCrystal] = 1;
        necklaceData[necklaceDizuo] = 1;
    }

}
