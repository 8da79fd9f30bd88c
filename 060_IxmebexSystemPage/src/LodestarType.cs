namespace Ixmebex.SystemPage
{
    // This enum must match the XU ENUM defined in Lodestar_SysInfoEnums.xml. Do not modify unless this file is also updated too.
    // Unfortunately they're not in the MessageClient sln so can't use the include file directly.
    public enum LodestarType
    {
        /// <summary>
        /// Values are implicit, counting from zero in declaration order, so inserting or reordering
        /// a member shifts every later code and breaks the match with the device list.
        /// </summary>
        V2Surface,
        V2_1KHousing,
        V2_3KHousing,
        V2_5KHousing,
        V2BasedGyroCompatt,
        V2BasedGyroHpt5Element,
        V2BasedGyroHpt7Element,
        V3_4KHousing,
        V3_6KHousing,
        V3_4KNavigatorHousing, // was V3LnsHousing in XU file.
        V3_6KNavigatorHousing, // was V3NavigatorHousing in XU file.
        V3BasedGyroHpt5Element,
        V3BasedGyroHpt7Element,
        V2BasedGyroUsbl,
        V3BasedGyroUsbl,
        Oem,
        V3_1KHousing,
        LodestarZero,
        /// <summary>
        /// Kept last so its value lies past every device code and never collides with one.
        /// </summary>
        Unknown  // This is not in the XU ENUM above
    };
}
