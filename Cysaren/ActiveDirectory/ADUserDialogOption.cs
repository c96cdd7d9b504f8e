namespace Cysaren.ActiveDirectory
{
    /// <summary>
    /// What ADUserControl does for the account it asks for.
    /// </summary>
    public enum ADUserDialogOption
    {
        /// <summary>Creates the desired user in the directory.</summary>
        CreateNewUser,
        /// <summary>Takes an existing user of the directory.</summary>
        SelectUserFromAD,
        /// <summary>Goes on without a user account.</summary>
        InstallAnyway
    }
}
