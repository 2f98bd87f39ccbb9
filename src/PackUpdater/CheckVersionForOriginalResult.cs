/*
 * Defines three version-check outcomes: no local version found, greater than local, or normal.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace PackUpdater
{
    enum CheckVersionForOriginalResult
    {
        LOCAL_VERSION_NOTFOUND = 0,
        GREATER_THAN_LOCAL_VERSION = 1,
        VERSION_NORMAL = 2
    }
}
