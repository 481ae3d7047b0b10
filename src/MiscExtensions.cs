/*
 * Linear scan of coarse-grid query results that returns true at the first entry with a matching
 * entity id, and false for an empty list.
 */
using Leopotam.EcsLite;
using Components;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

public static class MiscExtensions {
    public static bool ContainsEntity( this List<Service.CoarseGrid.CoarseQueryResult> resultSet, int entity ){
        for( int i = 0, c = resultSet.Count; i < c; i++ ){
            if( resultSet[i].entity == entity ){
                return true;
            }
        }
        return false;
    }
}
