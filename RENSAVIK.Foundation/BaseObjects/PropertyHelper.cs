using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace RENSAVIK.Foundation.BaseObjects
{
    /// <summary>
    /// Имена свойств из лямбда-выражений
    /// </summary>
    public static class PropertyHelper
    {
        public static PropertyChangedEventArgs CreateArgs<T>(Expression<Func<T, object>> property)
        {
            return new PropertyChangedEventArgs(GetPropertyName(property));
        }

        public static string GetPropertyName<T>(Expression<Func<T, object>> property)
        {
            var body = property.Body;
            var unary = body as UnaryExpression;
            if (unary != null && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }

            return ((MemberExpression)body).Member.Name;
        }
    }
}
