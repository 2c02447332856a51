/*
 * Adds a fluent shortcut to AutoMapper mapping configuration that marks one destination member as
 * ignored. It returns the same expression so further configuration calls can chain.
 */
using System.Linq.Expressions;
using AutoMapper;

namespace Pelravel.Responder.Cad.Services.Internal.Extensions;

public static class AutoMapperExtensions
{
    public static IMappingExpression<TSource, TDestination> IgnoreMember<TSource, TDestination, TMember>(
        this IMappingExpression<TSource, TDestination> mappingExpression, 
        Expression<Func<TDestination, TMember>> destinationMember)
    {
        return mappingExpression.ForMember(destinationMember, opt => opt.Ignore());
    }
}
