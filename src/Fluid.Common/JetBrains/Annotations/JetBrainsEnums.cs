/*
 * Enums read by code-analysis annotations. Each of the two Flags enums declares only Default,
 * which is zero.
 */
using System;

namespace JetBrains.Annotations {
    public enum AssertionConditionType {
        IS_TRUE,
        IS_FALSE,
        IS_NULL,
        IS_NOT_NULL
    }

    [Flags]
    public enum ImplicitUseKindFlags {
        Default
    }

    [Flags]
    public enum ImplicitUseTargetFlags {
        Default
    }
}
