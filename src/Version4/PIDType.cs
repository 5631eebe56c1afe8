namespace Decryption.Version4
{
    /// <summary>
    /// License types, in the order PIdInfo.FillData lists them; each has an entry there.
    /// </summary>
    public enum PIDType
    {
        Demo_30_Days,
        Users1_Lifetime,
        Users5_Lifetime,
        Users10_Lifetime,
        Users25_Lifetime,
        Users100_Lifetime,
        Site_Lifetime,
        Enterprise_Lifetime,
        UsersC_Lifetime,
        Users1_Years1,
        Users5_Years1,
        Users10_Years1,
        Users25_Years1,
        Users100_Years1,
        Site_Years1,
        Enterprise_Years1,
        UsersC_Years1,
        Users1_Years3,
        Users5_Years3,
        Users10_Years3,
        Users25_Years3,
        Users100_Years3,
        Site_Years3,
        Enterprise_Years3,
        UsersC_Years3
    }
}
