namespace RenveLor.Core.Models
{
    /// <summary> Grouping type </summary>
    public enum GroupType
    {
        ///<summary>Group</summary>
        Group,
        ///<summary>Attach</summary>
        Attach
    }
}
