using System;

#pragma warning disable IDE1006 // Benennungsstile
namespace Isolink.Properties
{
    /// <summary>
    /// A way to express what an assert does when it completes without fail state.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to true.
        /// </summary>
        IS_TRUE = 0,
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to false.
        /// </summary>
        IS_FALSE = 1,
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to null value.
        /// </summary>
        IS_NULL = 2,
        /// <summary>
        /// Indicates that the marked parameter should be evaluated to not null value.
        /// </summary>
        IS_NOT_NULL = 3,
    }

    /// <summary>
    /// <para>
    /// Describes the kind of implicit use of an annotated symbol.
    /// </para>
    /// <para>
    /// Combination of flags is also allowed with bit operations.
    /// </para>
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// <para>Marks an API symbol as used.</para>
        /// <para>
        /// Combination of <see cref="F:Isolink.Properties.ImplicitUseKindFlags.Access"/>, <see cref="F:Isolink.Properties.ImplicitUseKindFlags.Assign"/>
        /// and <see cref="F:Isolink.Properties.ImplicitUseKindFlags.InstantiatedWithFixedConstructorSignature"/>.
        /// </para>
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        /// <summary>
        /// <para>Marks an API symbol field/property as assigned.</para>
        /// <para>
        /// Indicates that a member will be treated implicitly as if it was assigned.
        /// </para>
        /// </summary>
        Assign = 2,
        /// <summary>
        /// <para>Marks an API symbol as accessed.</para>
        /// <para>
        /// Indicates that a member will be treated implicitly as if it was accessed.
        /// </para>
        /// </summary>
        Access = 1,
        /// <summary>
        /// <para>Marks a type that is instantiated implicitly.</para>
        /// <para>
        /// Indicates that an annotated type is instantiated without a fixed constructor signature.
        /// </para>
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8,
        /// <summary>
        /// <para>Marks a type that is instantiated implicitly.</para>
        /// <para>
        /// Indicates that an annotated type is instantiated with a fixed constructor signature.
        /// </para>
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4
    }

    /// <summary>
    /// <para>
    /// Describes the target scenario a symbol usage. (<see cref="T:Isolink.Properties.ImplicitUseTargetFlags"/>).
    /// </para>
    /// <para>Combination of flags is also allowed.</para>
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Marks an API symbol as used.
        /// </summary>
        Default = Itself,
        /// <summary>
        /// Annotated entity is covered itself.
        /// </summary>
        Itself = 1,
        /// <summary>
        /// Members of the annotated entity are covered.
        /// </summary>
        Members = 2,
        /// <summary>
        /// Combination of <see cref="F:Isolink.Properties.ImplicitUseTargetFlags.Itself"/> and <see cref="F:Isolink.Properties.ImplicitUseTargetFlags.Members"/>.
        /// </summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    /// Describes how a collection is accessed.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>
        /// <para>Not specified collection access.</para>
        /// </summary>
        None = 0,
        /// <summary>
        /// Content of the collection is read.
        /// </summary>
        Read = 1,
        /// <summary>
        /// Existing content of the collection is modified.
        /// </summary>
        ModifyExistingContent = 2,
        /// <summary>
        /// Content of the collection is updated.
        /// </summary>
        UpdatedContent = 6
    }
}
