namespace SelreFen.Formulae.Temperature.TCS
{
    /// <summary>
    /// 标准热电偶的修正方法
    /// </summary>
    public enum StandardTCType
    {
        /// <summary>
        /// 定点修正法
        /// </summary>
        FixedPointCorrection,
        /// <summary>
        /// 系数修正法
        /// </summary>
        CoefficientCorrection,
        /// <summary>
        /// a + b·t + c·t² 修正
        /// </summary>
        A_B_C
    }
}
