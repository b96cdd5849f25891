/*
 * Declares the SQLite layer's enums: bit flags for opening a database and for creating tables, and
 * the insert, update or delete action of a table change. Warning 1591 is the missing XML-comment
 * warning.
 */
#pragma warning disable 1591

using System;
using System.Linq.Expressions;



#region Enums

namespace TigerNutrition.SQLite
{
    [Flags]
    public enum SQLiteOpenFlags
    {
        ReadOnly = 1, ReadWrite = 2, Create = 4,
        NoMutex = 0x8000, FullMutex = 0x10000,
        SharedCache = 0x20000, PrivateCache = 0x40000,
        ProtectionComplete = 0x00100000,
        ProtectionCompleteUnlessOpen = 0x00200000,
        ProtectionCompleteUntilFirstUserAuthentication = 0x00300000,
        ProtectionNone = 0x00400000
    }

    [Flags]
    public enum CreateFlags
    {
        None = 0,
        ImplicitPK = 1,
        ImplicitIndex = 2,
        /// <summary>
        /// AllImplicit is 3, the bitwise OR of ImplicitPK (1) and ImplicitIndex (2).
        /// </summary>
        AllImplicit = 3,

        AutoIncPK = 4
    }

    public enum NotifyTableChangedAction
    {
        Insert,
        Update,
        Delete,
    }

}

#endregion
