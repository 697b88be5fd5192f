/*
 * Enums naming requested edits, executed outcomes and object kinds, each numbered from 0 in
 * declaration order.
 */
using System.Security.Cryptography;

using NorviDex.Source.Common;
using NorviDex.Business.Sync;
using NorviDex.Common;
using NorviDex.Data.FENLERIO;

namespace NorviDex.Data.QB
{
    public enum ActionType
    {
        Add,
        Mod,
        Del
    }

    public enum ExecutedAction
    {
        Add,
        Deactivate,
        Update,
        Delete
    }

    public enum ObjectType
    {
        Account,
        Class,
        Vendor,
        Customer
    }
}
