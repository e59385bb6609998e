/*
 * Flag-style values: HasSymbolAndMatch is 3, the combination of HasSymbol (1) and HasMatch (2).
 */
using UnityEngine;

internal enum MatchState {
    HasSymbol = 1,
    HasMatch = 2,
    HasSymbolAndMatch = 3
}
