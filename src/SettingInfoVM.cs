/// <summary>
/// Two-way bridge between the settings screen and DataArchive. UpdateProperties copies all twelve
/// archived settings into bindable properties, and OnValueChanged writes all twelve back. A change
/// to any single setting therefore rewrites the whole set, and the language is stored by casting
/// its index back to Language. Because the write-back copies whatever the properties hold, anything
/// written before UpdateProperties has run carries the zero and false defaults. ResetSetting resets
/// the archive's SettingData and then reloads the properties, so the screen shows the restored
/// defaults.
/// </summary>
public class SettingInfoVM : ViewModelBase {
        public TBindableProperty<int> LanguageIndex { get; private set; } = new();
        public TBindableProperty<float> MasterVolume { get; private set; } = new();
        public TBindableProperty<float> BgmVolume { get; private set; } = new();
        public TBindableProperty<float> GameEffectVolume { get; private set; } = new();
        public TBindableProperty<float> UIEffectVolume { get; private set; } = new();
        public TBindableProperty<float> Brightness { get; private set; } = new();
        public TBindableProperty<int> DisplayMode { get; private set; } = new();
        public TBindableProperty<int> ScreenScale { get; private set; } = new();
        public TBindableProperty<int> Quality { get; private set; } = new();
        public TBindableProperty<bool> EnemyEffect { get; private set; } = new();
        public TBindableProperty<bool> EnvironmentEffect { get; private set; } = new();
        public TBindableProperty<bool> TrapEffect { get; private set; } = new();

        protected override void OnValueChanged()
        {
            TSingleton<DataArchive>.Instance.Language.Value = (Language)LanguageIndex.Value;
            TSingleton<DataArchive>.Instance.Master_Volume.Value = MasterVolume.Value;
            TSingleton<DataArchive>.Instance.BGM_Volume.Value = BgmVolume.Value;
            TSingleton<DataArchive>.Instance.Game_Effect_Volume.Value = GameEffectVolume.Value;
            TSingleton<DataArchive>.Instance.UI_Effect_Volume.Value = UIEffectVolume.Value;
            TSingleton<DataArchive>.Instance.Brightness.Value = Brightness.Value;
            TSingleton<DataArchive>.Instance.DisplayMode.Value = DisplayMode.Value;
            TSingleton<DataArchive>.Instance.ScreenScale.Value = ScreenScale.Value;
            TSingleton<DataArchive>.Instance.Quality.Value = Quality.Value;
            TSingleton<DataArchive>.Instance.EnemyEffect.Value = EnemyEffect.Value;
            TSingleton<DataArchive>.Instance.EnvironmentEffect.Value = EnvironmentEffect.Value;
            TSingleton<DataArchive>.Instance.TrapEffect.Value = TrapEffect.Value;
        }

        protected override void UpdateProperties()
        {
            LanguageIndex.Value = (int)TSingleton<DataArchive>.Instance.Language.Value;
            MasterVolume.Value = TSingleton<DataArchive>.Instance.Master_Volume.Value;
            BgmVolume.Value = TSingleton<DataArchive>.Instance.BGM_Volume.Value;
            GameEffectVolume.Value = TSingleton<DataArchive>.Instance.Game_Effect_Volume.Value;
            UIEffectVolume.Value = TSingleton<DataArchive>.Instance.UI_Effect_Volume.Value;
            Brightness.Value = TSingleton<DataArchive>.Instance.Brightness.Value;
            DisplayMode.Value = TSingleton<DataArchive>.Instance.DisplayMode.Value;
            ScreenScale.Value = TSingleton<DataArchive>.Instance.ScreenScale.Value;
            Quality.Value = TSingleton<DataArchive>.Instance.Quality.Value;
            EnemyEffect.Value = TSingleton<DataArchive>.Instance.EnemyEffect.Value;
            EnvironmentEffect.Value = TSingleton<DataArchive>.Instance.EnvironmentEffect.Value;
            TrapEffect.Value = TSingleton<DataArchive>.Instance.TrapEffect.Value;
        }

        public void ResetSetting()
        {
            TSingleton<DataArchive>.Instance.SettingData.Reset();
            UpdateProperties();
        }
}
