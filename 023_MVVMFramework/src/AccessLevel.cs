namespace MVVMFramework
{
    /// <summary>
    /// User roles, lowest first. The numbers are the ones stored in User.AccessLevel: 1 and 2 are
    /// the basic and supervisor accounts, 3 is the engineer account that user management asks for
    /// first. Several names stand for the same role and share its number.
    /// </summary>
    public enum AccessLevel
    {
        None = 0,
        AllowedForAll = None,

        Operator = 1,
        Basic = Operator,
        OperationUser = Operator,
        User = Operator,
        Normal = Operator,
        Standard = Operator,
        Viewer = Operator,
        Customer = Operator,
        LimitedUser = Operator,
        DataEntry = Operator,

        Supervisor = 2,

        Engineer = 3,
        Engineering = Engineer,
        Configuration = Engineer,
        Technician = Engineer,
        Diag = Engineer,

        Developer = 4,
        DEVELOPER = Developer,
        Admin = Developer,

        Manufacturer = 5,
        RootUser = Manufacturer
    }
}
