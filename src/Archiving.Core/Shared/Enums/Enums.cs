/*
 * Enumerations of actions, roles, directory and document permissions and transaction kinds;
 * seeding names the admin role from Roles.Admin.
 */
namespace Archiving.Shared.Enums
{
    public enum Actions { View, Add, Edit, Delete, Download }

    public enum Roles { Admin }

    public enum DirectoryPremissions { View, Add, Edit, Delete, Move, Copy, Download }

    public enum DocumentPremissions { View, Edit, Delete, Move, Copy, Download }

    public enum TransactionActions { Upload, Update, Move, Copy, Trash, Delete, Download }
}
