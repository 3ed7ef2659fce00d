using System;

namespace JetBrains.Annotations {
    /// <summary>
    /// Indicates whether the marked symbol is required to be localized or not.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple=false, Inherited=true)]
    public sealed class LocalizationRequiredAttribute : System.Attribute {

        public LocalizationRequiredAttribute(bool @required) {
            this.Required = @required;
        }

        public bool Required { get; set; }

        /// <summary>
        /// Two instances are equal exactly when both carry the same Required value; null or any
        /// other attribute type gives false.
        /// </summary>
        public override bool Equals(object obj) {
            LocalizationRequiredAttribute a = obj as LocalizationRequiredAttribute;
            return ((a != null)
                        && (a.Required == this.Required));
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// Indicates that the marked method builds string by format pattern and (optional) arguments.
    /// Parameter, which contains format string, should be given in constructor. The format string
    /// should be in <see cref="string.Format(IFormatProvider,string,object[])"/>-like form.
    /// </summary>
    [System.AttributeUsage((System.AttributeTargets.Constructor | System.AttributeTargets.Method), AllowMultiple=false, Inherited=true)]
    public sealed class StringFormatMethodAttribute : System.Attribute {

        /// <summary>
        /// Holds the name of the annotated method's parameter that carries the format string, not
        /// the format string itself.
        /// </summary>
        private readonly string myFormatParameterName;

        /// <summary>
        /// The name is stored as given; nothing checks that it names a real parameter of the
        /// annotated member.
        /// </summary>
        public StringFormatMethodAttribute(string formatParameterName) {
            this.myFormatParameterName = formatParameterName;
        }

        public string FormatParameterName {
            get {
                return this.myFormatParameterName;
            }
        }
    }

    /// <summary>
    /// Indicates that the function argument should be a string literal and match one
    /// of the parameters of the caller function. For example, ReSharper annotates
    /// the parameter of <see cref="System.ArgumentNullException"/>.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Parameter, AllowMultiple=false, Inherited=true)]
    public sealed class InvokerParameterNameAttribute : System.Attribute {
    }

    /// <summary>
    /// Indicates that the marked method is an assertion method, i.e. it stops the control flow
    /// when one of its conditions is met.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple=false, Inherited=true)]
    public sealed class AssertionMethodAttribute : System.Attribute {
    }

    /// <summary>
    /// Marks the condition parameter of an assertion method; the condition type tells which value the assertion expects.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Parameter, AllowMultiple=false, Inherited=true)]
    public sealed class AssertionConditionAttribute : System.Attribute {

        /// <summary>
        /// Set only in the constructor, and ConditionType has no setter, so the condition cannot
        /// change after the attribute is built.
        /// </summary>
        private readonly AssertionConditionType myConditionType;

        public AssertionConditionAttribute(AssertionConditionType conditionType) {
            this.myConditionType = conditionType;
        }

        public AssertionConditionType ConditionType {
            get {
                return this.myConditionType;
            }
        }
    }

    /// <summary>
    /// Indicates that the marked method unconditionally terminates the control flow, i.e. it never returns normally.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple=false, Inherited=true)]
    public sealed class TerminatesProgramAttribute : System.Attribute {
    }

    /// <summary>
    /// Indicates that the value of the marked element could be null sometimes,
    /// so it should be checked for null before it is used.
    /// </summary>
    [System.AttributeUsage(((((System.AttributeTargets.Delegate | System.AttributeTargets.Field) 
                            | System.AttributeTargets.Method) 
                            | System.AttributeTargets.Parameter) 
                            | System.AttributeTargets.Property), AllowMultiple=false, Inherited=true)]
    public sealed class CanBeNullAttribute : System.Attribute {
    }

    /// <summary>
    /// Indicates that the value of the marked element can never be null.
    /// </summary>
    [System.AttributeUsage(((((System.AttributeTargets.Delegate | System.AttributeTargets.Field) 
                            | System.AttributeTargets.Method) 
                            | System.AttributeTargets.Parameter) 
                            | System.AttributeTargets.Property), AllowMultiple=false, Inherited=true)]
    public sealed class NotNullAttribute : System.Attribute {
    }

    /// <summary>
    /// Indicates that values of the marked type should not be compared with the == and != operators,
    /// except when compared against null.
    /// </summary>
    [System.AttributeUsage(((System.AttributeTargets.Class | System.AttributeTargets.Interface) 
                            | System.AttributeTargets.Struct), AllowMultiple=false, Inherited=true)]
    public sealed class CannotApplyEqualityOperatorAttribute : System.Attribute {
    }

    /// <summary>
    /// When applied to an attribute class, requires every type decorated with that attribute
    /// to derive from or implement the given base type.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple=true, Inherited=true)]
    [BaseTypeRequired(typeof(System.Attribute))]
    public sealed class BaseTypeRequiredAttribute : System.Attribute {

        /// <summary>
        /// Always a one-element array, because the constructor takes a single type. To require
        /// several base types, apply the attribute repeatedly, which AllowMultiple permits.
        /// </summary>
        private readonly System.Type[] myBaseTypes;

        public BaseTypeRequiredAttribute(System.Type baseType) {
            this.myBaseTypes = new System.Type[1];
            this.myBaseTypes[0] = baseType;
        }

        /// <summary>
        /// Yields exactly one type: the one passed to the constructor.
        /// </summary>
        public System.Collections.Generic.IEnumerable<System.Type> BaseTypes {
            get {
                return this.myBaseTypes;
            }
        }
    }

    /// <summary>
    /// Indicates that the marked symbol is used implicitly (e.g. via reflection, in external library),
    /// so this symbol will not be marked as unused (as well as by other usage inspections).
    /// </summary>
    [AttributeUsage(
        AttributeTargets.All, 
        AllowMultiple = false, 
        Inherited = true)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
        /// <summary>
        /// Each constructor carries UsedImplicitly itself, so usage inspections do not report
        /// constructors that are reached only through attribute syntax.
        /// </summary>
        [UsedImplicitly]
        public UsedImplicitlyAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
        {
        }

        /// <summary>
        /// This is the only constructor that assigns the flags. The other three forward here and
        /// pass Default for whichever argument they omit.
        /// </summary>
        [UsedImplicitly]
        public UsedImplicitlyAttribute(
            ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags)
        {
            this.UseKindFlags   = useKindFlags;
            this.TargetFlags = targetFlags;
        }

        [UsedImplicitly]
        public UsedImplicitlyAttribute(
            ImplicitUseKindFlags useKindFlags)
            : this(useKindFlags, ImplicitUseTargetFlags.Default)
        {
        }

        [UsedImplicitly]
        public UsedImplicitlyAttribute(
            ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags)
        {
        }

        /// <summary>
        /// Private setters: both flags are fixed by whichever constructor ran.
        /// </summary>
        [UsedImplicitly]
        public ImplicitUseKindFlags UseKindFlags { get; private set; }
        [UsedImplicitly]
        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    /// <summary>
    /// Should be used on attributes and causes ReSharper
    /// to not mark symbols marked with such attributes as unused
    /// (as well as by other usage inspections)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
        /// <summary>
        /// Same constructor set as UsedImplicitlyAttribute. The parameterless form forwards Default
        /// for both flags.
        /// </summary>
        [UsedImplicitly]
        public MeansImplicitUseAttribute()
            : this(ImplicitUseKindFlags.Default, ImplicitUseTargetFlags.Default)
        {
        }

        /// <summary>
        /// Every other constructor chains here, so this is the single place the flags are assigned.
        /// </summary>
        [UsedImplicitly]
        public MeansImplicitUseAttribute(
            ImplicitUseKindFlags useKindFlags, ImplicitUseTargetFlags targetFlags)
        {
            this.UseKindFlags    = useKindFlags;
            this.TargetFlags = targetFlags;
        }

        [UsedImplicitly]
        public MeansImplicitUseAttribute(
            ImplicitUseKindFlags useKindFlags)
            : this(useKindFlags, ImplicitUseTargetFlags.Default)
        {
        }

        [UsedImplicitly]
        public MeansImplicitUseAttribute(
            ImplicitUseTargetFlags targetFlags)
            : this(ImplicitUseKindFlags.Default, targetFlags)
        {
        }

        /// <summary>
        /// Assigned only in the constructor above. The private setter keeps both flags fixed
        /// afterwards.
        /// </summary>
        [UsedImplicitly]
        public ImplicitUseKindFlags UseKindFlags { get; private set; }

        [UsedImplicitly]
        public ImplicitUseTargetFlags TargetFlags { get; private set; }
    }

    /// <summary>
    /// Marks publicly available API, which should not be removed and is therefore never reported as unused.
    /// </summary>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        public PublicAPIAttribute()
        {
        }

        public PublicAPIAttribute(string comment)
        {
        }
    }

    /// <summary>
    /// Should be used on parameters of delegate type
    /// and causes ReSharper to not warn about capturing variables corresponding to such parameters in closures.
    /// This attribute is useful because normally ReSharper does not 
    /// assume that delegate call should happen only in place.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
        public InstantHandleAttribute()
        {
        }
    }

    /// <summary>
    /// Indicates to ReSharper that the method or the type containing it is a pure function,
    /// i.e. is referentially transparent and has no observable side effects,
    /// so its invocation can be optimised.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    {
        public PureAttribute()
        {
        }
    }
}
