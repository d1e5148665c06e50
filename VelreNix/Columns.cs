/*
 * Keeps an ordered list of Column objects on top of CollectionBase, with typed index access,
 * lookup by column name and typed wrappers for adding, inserting, removing and searching. Items
 * that are added, set or removed pass through the override hooks before the list changes. Those
 * hooks throw ArgumentException unless the item's runtime type is exactly Column.
 */
using System;
using System.Collections;
namespace VelreNix {
    public class Columns : CollectionBase {

        // Indexer.
        public Column this [ int index ] {
            get {
                // An index out of range throws from the underlying list. The cast holds because
                // the hooks admit only Column instances.
                return( (Column) List[ index ] );
            }
            set {
                // Assignment runs OnValidate and OnSet first, so a value that is not a Column is
                // refused before it replaces the old item.
                List[ index ] = value;
            }
        }
        public Column this [ String colName ] {
            get {
                // Linear search in list order using ordinal, case-sensitive name comparison. If
                // names repeat, the first match wins; no match returns null.
                for( int index=0; index < List.Count; index++) {
                    if( ((Column) List[ index ]).mName == colName ) return( (Column) List[ index ] );
                }
                return( null );
            }
            set {
                // Replaces only the first column with that name. When none matches, nothing is
                // added and the call has no effect.
                for( int index=0; index < List.Count; index++) {
                    if( ((Column) List[ index ]).mName == colName ) {	
                        List[ index ] = value;
                        break;
                    }
                }
            }
        }
        // Public methods.
        public int Add( Column value ) {
            // Returns the zero-based position of the new item, which is always the end of the
            // list.
            return( List.Add( value ) );
        }

        public int IndexOf( Column value ) {
            return( List.IndexOf( value ) );
        }

        public void Insert( int index, Column value ) {
            List.Insert( index, value );
        }

        public void Remove( Column value ) {
            List.Remove( value );
        }

        public Boolean Contains( Column value ) {
            // If value is not of type Column, this will return false.
            return( List.Contains( value ) );
        }

        // Implements the manual integrity checks needed when adding, changing, or removing items.
        protected override void OnInsert( int index, Object value ) {
            // Uses exact type equality, so an instance of a class derived from Column is rejected
            // as well.
            if ( (Type.GetType( "VelreNix.Column") != value.GetType()) ) {
                throw new ArgumentException( "value must be of type Column.", "value" );
            }
        }

        protected override void OnRemove( int index, Object value ) {
            if ( (Type.GetType("VelreNix.Column")) != value.GetType() ) {
                throw new ArgumentException( "value must be of type Column.", "value" );
            }
        }

        protected override void OnSet( int index, Object oldValue, Object newValue ) {
            if ( (Type.GetType("VelreNix.Column")) != newValue.GetType() ) {
                throw new ArgumentException( "newValue must be of type Column.", "newValue" );
            }
        }

        protected override void OnValidate( Object value ) {
            if ( (Type.GetType("VelreNix.Column")) != value.GetType() ) {
                throw new ArgumentException( "value must be of type Column." );
            }
        }
    }
}
