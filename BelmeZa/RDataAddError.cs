/*
 * Result codes returned by the RDataDictionary cache and registration methods.
 */
using UnityEngine;

namespace BelmeZa
{
    public enum RDataAddError {
        None,
        Added,
        Modified,
        UnknowError
    }
}
