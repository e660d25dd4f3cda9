// Stand-in for the SQLiteNetExtensions package, which is not served here: only the attributes
// that the models use. As in the real package, the relationship attributes derive from
// sqlite-net's IgnoreAttribute, so sqlite-net leaves those properties out of the tables, and
// ForeignKey marks an indexed column.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public string ForeignKey { get; }
        public string InverseProperty { get; }

        protected RelationshipAttribute(string foreignKey, string inverseProperty)
        {
            ForeignKey = foreignKey;
            InverseProperty = inverseProperty;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : RelationshipAttribute
    {
        public OneToManyAttribute(string inverseForeignKey = null, string inverseProperty = null)
            : base(inverseForeignKey, inverseProperty) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToOneAttribute : RelationshipAttribute
    {
        public ManyToOneAttribute(string foreignKey = null, string inverseProperty = null)
            : base(foreignKey, inverseProperty) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public Type ForeignType { get; }

        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }
    }
}
