/// <summary>
/// Stand-in for the program's hidden string table. The real table is not decoded here: each entry
/// is returned as its number, such as "#-1609909649".
/// </summary>
static class LiteralTable
{
    /// <summary>
    /// Gives the text that stands for the entry with this number.
    /// </summary>
    public static string Get(int number)
    {
        return "#" + number;
    }
}
