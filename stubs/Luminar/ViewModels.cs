/*
 * Stand-in for the host's generic panel items. The host draws them with its own templates; here
 * they keep the state their templates would bind to and do their work on the effects they wrap.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Common.Files.Helpers;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Luminar.Filters.Interfaces;
using Luminar.Filters.Models;
using Luminar.Filters.Models.Effects;
using Luminar.Filters.ViewModels.BaseEffects;
using Prism.Commands;

namespace Luminar.Filters.Interfaces
{
    public static class FilterItemExtensions
    {
        /// <summary>
        /// The parameter name of the effect an item edits, the name of a drop-down, else null.
        /// </summary>
        public static string GetParamName(this IFilterItem item)
        {
            switch (item)
            {
                case EffectViewModel effectViewModel:
                    return effectViewModel.Effect.ParamName;
                case DropDownButtonViewModel dropDown:
                    return dropDown.GetName();
                default:
                    return null;
            }
        }
    }
}

namespace Luminar.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// An item over one effect; it follows the effect's value and enabled state.
    /// </summary>
    public abstract class EffectViewModel : ObservableItem, IFilterItem
    {
        protected EffectViewModel(IEffectModel effect)
        {
            Effect = effect;
            effect.ValueChanged += OnValueChanged;
            effect.IsEnabledChanged += _ => RaisePropertyChanged(nameof(IsEnabled));
        }

        public IEffectModel Effect { get; }
        public string Name => Effect.Name.Translate();
        public bool IsEnabled => Effect.IsEnabled;

        protected virtual void OnValueChanged()
        {
        }
    }

    public class SliderViewModel : EffectViewModel
    {
        private readonly ISliderEffectModel _slider;

        public SliderViewModel(ISliderEffectModel effect) : base(effect)
        {
            _slider = effect;
        }

        public double Minimum => _slider.Min;
        public double Maximum => _slider.Max;

        public double Value
        {
            get => _slider.Value;
            set => _slider.UpdateValue(value, true);
        }

        public string ValueText => string.Format(CultureInfo.CurrentCulture, _slider.ValueFormatString, _slider.Value);

        protected override void OnValueChanged()
        {
            RaisePropertyChanged(nameof(Value));
            RaisePropertyChanged(nameof(ValueText));
        }
    }

    public class CheckboxViewModel : EffectViewModel
    {
        public CheckboxViewModel(CheckBoxModel effect) : base(effect)
        {
        }

        public bool IsChecked
        {
            get => Effect.Value.ToBool();
            set => Effect.UpdateValue(value ? 1d : 0d, true);
        }

        protected override void OnValueChanged()
        {
            RaisePropertyChanged(nameof(IsChecked));
        }
    }

    public class ComboboxViewModel : EffectViewModel
    {
        public ComboboxViewModel(ComboBoxModel effect, List<string> items) : base(effect)
        {
            Items = items ?? new List<string>();
        }

        public List<string> Items { get; }

        public int SelectedIndex
        {
            get => (int)Math.Round(Effect.Value);
            set => Effect.UpdateValue(value, true);
        }

        protected override void OnValueChanged()
        {
            RaisePropertyChanged(nameof(SelectedIndex));
        }
    }

    public class FilterSeparatorViewModel : IFilterItem
    {
    }

    /// <summary>
    /// An item whose enabled state is its condition, read again whenever the target it watches
    /// changes.
    /// </summary>
    public class ConditionalEnabledItemWrapper : ObservableItem, IFilterItem
    {
        private readonly Func<bool> _condition;

        public ConditionalEnabledItemWrapper(IFilterItem item, Func<bool> condition)
        {
            Item = item;
            _condition = condition;
        }

        public IFilterItem Item { get; }
        public bool IsEnabled => _condition();

        public void OnTargetPropertyUpdated(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(IsEnabled));
        }
    }

    /// <summary>
    /// The blend mode of a filter, kept in its DTO.
    /// </summary>
    public class FilterBlendModeViewModel : ObservableItem, IFilterItem
    {
        private readonly Luminar.Filters.Models.FilterModel _filter;

        public FilterBlendModeViewModel(Luminar.Filters.Models.FilterModel filter)
        {
            _filter = filter;
        }

        public IReadOnlyList<string> BlendModes { get; } = new[] { "Normal", "Multiply", "Screen", "Overlay", "Soft Light", "Hard Light" };

        public string BlendMode
        {
            get => _filter.GetDTO().BlendMode ?? BlendModes[0];
            set
            {
                _filter.GetDTO().BlendMode = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Loads a file into a string effect: the chosen path becomes the effect's value, and Reset
    /// clears it. Image is the loaded file, null while none is.
    /// </summary>
    public class TextureLoaderViewModel : ObservableItem, IFilterItem
    {
        private readonly OptionalDataModel<string> _texture;

        public TextureLoaderViewModel(OptionalDataModel<string> texture)
        {
            _texture = texture;
            _texture.ValueChanged += () => RaisePropertyChanged(nameof(Image));
            LoadCommand = new DelegateCommand(Load);
        }

        public string Image => string.IsNullOrEmpty(_texture.Value) ? null : _texture.Value;

        public DelegateCommand LoadCommand { get; }

        protected virtual IEnumerable<string> Extensions => new[] { ".jpg", ".jpeg", ".png", ".tif", ".tiff" };

        protected virtual string InitialDirectory => null;

        public void Load(string path)
        {
            _texture.SetOptionalDataInfo(Path.GetFileName(path));
            _texture.UpdateValue(path, true);
        }

        /// <summary>
        /// Clears the file and what is shown; the filter's own reset has already told the document.
        /// </summary>
        public void Reset()
        {
            _texture.SetOptionalDataInfo(null);
            _texture.SetValue(null);
            RaisePropertyChanged(nameof(Image));
        }

        private void Load()
        {
            string filter = FileDialogHelper.CreateFilesFilter(Extensions);
            using (var dialog = FileDialogHelper.CreateLoadDialog($"{filter}|{filter}"))
            {
                dialog.InitialDirectory = InitialDirectory;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Load(dialog.FileName);
                }
            }
        }
    }

    /// <summary>
    /// Loads a LUT file; the dialog opens in the built-in LUT folder when asked to, else where it
    /// was last.
    /// </summary>
    public class LutLoaderViewModel : TextureLoaderViewModel
    {
        private readonly IPathsProvider _pathsProvider;
        private readonly bool _openBuiltInFolder;

        public LutLoaderViewModel(OptionalDataModel<string> texture, IPathsProvider pathsProvider, bool openBuiltInFolder)
            : base(texture)
        {
            _pathsProvider = pathsProvider;
            _openBuiltInFolder = openBuiltInFolder;
        }

        protected override IEnumerable<string> Extensions => new[] { ".cube", ".3dl" };

        protected override string InitialDirectory => _openBuiltInFolder ? Path.Combine(_pathsProvider.ResourcesFolder, "LUTs") : null;
    }

    /// <summary>
    /// Loads a camera profile for the camera that took the current raw image.
    /// </summary>
    public class ProfileLoaderViewModel : TextureLoaderViewModel
    {
        private string _camera;

        public ProfileLoaderViewModel(OptionalDataModel<string> texture, string cameraName, string cameraModel)
            : base(texture)
        {
            Reinit(cameraName, cameraModel);
        }

        public string Camera
        {
            get => _camera;
            private set => SetProperty(ref _camera, value);
        }

        protected override IEnumerable<string> Extensions => new[] { ".dcp" };

        public void Reinit(string cameraName, string cameraModel)
        {
            Camera = string.Join(" ", new[] { cameraName, cameraModel }.Where(x => !string.IsNullOrEmpty(x)));
        }
    }

    /// <summary>
    /// A button with a drop-down menu. The menu is built from GetMenuItems when it is first read,
    /// so it exists whenever it is read; each opening lets the subclass update it.
    /// </summary>
    public abstract class DropDownButtonViewModel : ObservableItem, IFilterItem
    {
        private string _title;
        private bool _isOpen;
        private ObservableCollection<ICommonMenuItem> _menuItems;

        public static ICommonMenuItem MenuSeparator { get; } = new MenuSeparatorItem();

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public ObservableCollection<ICommonMenuItem> MenuItems
        {
            get => _menuItems ?? (_menuItems = GetMenuItems());
            private set => SetProperty(ref _menuItems, value);
        }

        public bool IsOpen
        {
            get => _isOpen;
            set
            {
                if (SetProperty(ref _isOpen, value) && value)
                {
                    OnUpdateItems();
                }
            }
        }

        public abstract string GetName();

        protected abstract ObservableCollection<ICommonMenuItem> GetMenuItems();

        protected virtual void OnUpdateItems()
        {
        }

        protected void ResetMenuItems()
        {
            MenuItems = GetMenuItems();
        }
    }
}

namespace Luminar.Filters.ViewModels.Effects
{
    public class GroupHeaderViewModel : IFilterItem
    {
        public GroupHeaderViewModel(string name)
        {
            Name = name.Translate();
        }

        public string Name { get; }
    }
}
