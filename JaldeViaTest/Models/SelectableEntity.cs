/*
 * Wraps an entity with selection state for lists. The entity is fixed at construction through a
 * private setter.
 */
namespace JaldeVia.Test.Models
{
    public class SelectableEntity<TEntity> : ModelBase
    {
        private bool _isSelectionModeEnabled;
        public bool IsSelectionModeEnabled
        {
            get => _isSelectionModeEnabled;
            set
            {
                SetField(ref _isSelectionModeEnabled, value);
                OnPropertyChanged(nameof(IsSelectionModeEnabledButNotSelected));
            }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                SetField(ref _isSelected, value);
                OnPropertyChanged(nameof(IsSelectionModeEnabledButNotSelected));
            }
        }

        /// <summary>
        /// Derived from both flags, so each of their setters also raises this property's change.
        /// For example, with selection mode on and the item not selected, the value is true.
        /// </summary>
        public bool IsSelectionModeEnabledButNotSelected
        {
            get => IsSelectionModeEnabled && !IsSelected;
        }

        private TEntity _entity;
        public TEntity Entity
        {
            get => _entity;
            private set => SetField(ref _entity, value);
        }

        public SelectableEntity(TEntity entity)
        {
            Entity = entity;
        }
    }
}
