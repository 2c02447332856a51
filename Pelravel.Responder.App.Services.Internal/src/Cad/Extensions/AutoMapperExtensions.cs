/*
 * Adds a shorthand for making an AutoMapper map skip one destination member. It calls ForMember
 * with Ignore and returns the same expression, so further configuration can be chained onto it.
 */
using System;
using System.Linq.Expressions;
using AutoMapper;

namespace Pelravel.Responder.App.Services.Internal.Cad.Extensions
{
    public static class AutoMapperExtensions
    {
        /// <summary>
        /// Ignore a member from automapper mappings
        /// </summary>
        public static IMappingExpression<TSource, TDestination> IgnoreMember<TSource, TDestination, TMember>(
            this IMappingExpression<TSource, TDestination> mappingExpression, 
            Expression<Func<TDestination, TMember>> destinationMember)
        {
            return mappingExpression.ForMember(destinationMember, opt => opt.Ignore());
        }
    }
}
