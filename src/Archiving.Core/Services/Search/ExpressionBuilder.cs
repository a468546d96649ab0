/*
 * Turns search settings into one filter lambda that EF Core can translate. Each setting gives a
 * property name, an operation and a value as text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Archiving.Core.DataModels.SharedModels;

namespace Archiving.Core.Services.Search
{
    // ANDs search settings over an entity's own properties: equals, contains, greater, less.
    public static class ExpressionBuilder
    {
        public static Expression<Func<T, bool>> Build<T>(IEnumerable<SearchSetting> searchSettings)
        {
            var parameter = Expression.Parameter(typeof(T), "entity");
            // Starting from true lets each setting join with AndAlso, and makes an empty list
            // match everything.
            Expression body = Expression.Constant(true);
            foreach (var setting in searchSettings)
            {
                // A property name the type lacks makes Expression.Property throw
                // ArgumentException.
                var property = Expression.Property(parameter, setting.PropertyName);
                var type = Nullable.GetUnderlyingType(property.Type) ?? property.Type;
                // The text is parsed for the underlying type with invariant culture, then typed as
                // the property's own type so nullable properties compare. For example, Value "100"
                // on an int? Size becomes a constant 100 of type int?.
                var value = Expression.Constant(TypeDescriptor.GetConverter(type).ConvertFromInvariantString(setting.Value), property.Type);
                // Text is ordered by string.Compare, which the database answers with its ordinal comparison.
                Expression left = property, right = value;
                if (type == typeof(string))
                    (left, right) = (Expression.Call(typeof(string).GetMethod(nameof(string.Compare), new[] { typeof(string), typeof(string) }), property, value), Expression.Constant(0));
                // The operation is matched without regard to case; Greater on Size with 100 gives
                // entity.Size > 100, while equals always compares the property itself.
                Expression condition = setting.Operation?.ToLowerInvariant() switch
                {
                    "equals" => Expression.Equal(property, value),
                    "contains" => Expression.Call(property, typeof(string).GetMethod(nameof(string.Contains), new[] { typeof(string) }), value),
                    "greater" => Expression.GreaterThan(left, right),
                    "less" => Expression.LessThan(left, right),
                    _ => throw new ArgumentException($"Unknown search operation '{setting.Operation}'")
                };
                body = Expression.AndAlso(body, condition);
            }
            return Expression.Lambda<Func<T, bool>>(body, parameter);
        }
    }
}
