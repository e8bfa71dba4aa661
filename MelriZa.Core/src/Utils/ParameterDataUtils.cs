/*
 * Extension helpers for ParameterData: copying one parameter's settings onto another in place, and
 * finding a parameter in a collection by its UIName.
 */
using System.Linq;
using System.Collections.Generic;

using MelriZa.Model.Dtos.Storage;

namespace MelriZa.Utils
{
    public static class ParameterDataUtils
    {
        /// <summary>
        /// Identity and global fields are always copied, and the value pair only when copyValue is
        /// true. Lock-to-level fields are copied only when both objects are
        /// LockToLevelParameterData&lt;T&gt;; their last locked and unlocked values again need
        /// copyValue.
        /// </summary>
        public static void CopyParameterData<T>(this ParameterData<T> parameter, ParameterData<T> parameterToCopy, bool copyValue = false)
        {
            parameter.Name = parameterToCopy.Name;
            parameter.UIName = parameterToCopy.UIName;
            parameter.IdValue = parameterToCopy.IdValue;
            parameter.IsGlobal = parameterToCopy.IsGlobal;
            parameter.GlobalValue = parameterToCopy.GlobalValue;

            if(copyValue)
            {
                parameter.Value = parameterToCopy.Value;
                parameter.InternalValue = parameterToCopy.InternalValue;
            }

            if(parameter is LockToLevelParameterData<T> lockedToLevelParameter && parameterToCopy is LockToLevelParameterData<T> lockedToLevelParameterToCopy)
            {
                lockedToLevelParameter.LevelName = lockedToLevelParameterToCopy.LevelName;
                lockedToLevelParameter.IsLockedToLevel = lockedToLevelParameterToCopy.IsLockedToLevel;

                if (copyValue)
                {
                    lockedToLevelParameter.LastLockedValue = lockedToLevelParameterToCopy.LastLockedValue;
                    lockedToLevelParameter.LastUnlockedValue = lockedToLevelParameterToCopy.LastUnlockedValue;
                }
            }
        }

        /// <summary>
        /// A null name returns null without searching; otherwise the result is the first item whose
        /// UIName matches exactly and case-sensitively, or null.
        /// </summary>
        public static ParameterData<T> GetParameterByUIName<T>(this ICollection<ParameterData<T>> collection, string uIName)
        {
            ParameterData<T> parameter = null;

            if(uIName != null)
            {
                parameter = collection.FirstOrDefault(g => g.UIName == uIName);
            }

            return parameter;
        }
    }
}
