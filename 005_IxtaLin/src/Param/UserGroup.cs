namespace IxtaLin.Param
{
    /// <summary>
    /// The user group a param.cgi request is made for (sent as usergroup=anonymous|viewer|operator|admin).
    /// </summary>
    public enum UserGroup
    {
        Anonymous,
        Viewer,
        Operator,
        Admin
    }
}
