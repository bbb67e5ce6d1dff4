using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Privifen.ServicePlatform.StartupTasks;

/// <summary>
/// A collection of validation functions for checking the dependency graph of a container.
/// </summary>
internal static class DependencyValidator
{
    /// <summary>
    /// Ensures that the supplied type has no constructor or constructors that depend injectable arguments 
    /// </summary>
    /// <exception cref="InvalidOperationException"></exception>
    public static void EnsureTypeDoesNotHaveConstructorArgumentType(Type type, Type argumentType)
    {
        // Only assemblies whose full name starts with "Privifen" are scanned, so an interface
        // parameter is followed only into implementations found there.
        var allAvailableTypes = AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => a.FullName?.StartsWith("Privifen") ?? false)
            .SelectMany(a => a.GetTypes())
            .ToArray();

        EnsureTypeDoesNotHaveConstructorArgumentTypeCore(type, argumentType, new List<Type>(), allAvailableTypes);
    }

    /// <summary>
    /// visitedTypes holds the current path from the root type, not every type seen so far. It
    /// supplies the guard against cycles and the path text in the exception.
    /// </summary>
    private static void EnsureTypeDoesNotHaveConstructorArgumentTypeCore(Type type, Type argumentType, List<Type> visitedTypes, IReadOnlyCollection<Type> allTypes)
    {
        // guard against recursion by checking visited types
        if (visitedTypes.Contains(type))
            return;

        // Added before the constructors are walked, so reaching this type again along the same
        // path returns at once instead of recursing without end.
        visitedTypes.Add(type);

        // walk the constructor dependency graph and ensure arg type does not appear in any of the graph nodes

        foreach (var constructor in type.GetConstructors())
        {
            foreach (var parameter in constructor.GetParameters())
            {
                var paramType = parameter.ParameterType;

                // Matches the exact type only. The message shows the path with argumentType
                // appended, for example "A -> B -> IStartupTaskContext".
                if (paramType == argumentType)
                {
                    throw new InvalidOperationException(
                        $"A circular dependency was detected for the type '{type.FullName}'. " +
                        $"The type cannot inject '{argumentType.FullName}'. " +
                        $"Dependency graph: {string.Join(" -> ", visitedTypes.Append(argumentType).Select(t => t.FullName))}"
                    );
                }

                var dependencyTypes = new List<Type>();
                if (paramType.IsClass)
                    dependencyTypes.Add(paramType);
                // Which implementation the container will pick is not known here, so every scanned
                // type that implements the interface is walked.
                if (paramType.IsInterface)
                    dependencyTypes.AddRange(allTypes.Where(t => t.GetInterfaces().Contains(paramType)));

                foreach (var dependencyType in dependencyTypes)
                {
                    // recursively check walk dependency graph
                    EnsureTypeDoesNotHaveConstructorArgumentTypeCore(dependencyType, argumentType, visitedTypes, allTypes);
                }
            }
        }

        // remove type from visited when done
        visitedTypes.Remove(type);
    }
}
