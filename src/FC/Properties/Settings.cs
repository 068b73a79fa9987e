using System.ComponentModel;
using System.Configuration;

namespace FC.Properties {
    
    internal sealed partial class Settings {
        
        /// <summary>
        /// This runs for Default and for every new instance, such as the one a -reset run creates.
        /// </summary>
        public Settings() {
            // Mono的Reset只重置已读入的设置：先读入，-reset才有效
            object loaded = this["logFilePath"];
            // Hooked here so every Save, including the one after -reset, goes through the handler.
            this.SettingsSaving += this.SettingsSavingEventHandler;
        }
        
        private void SettingsSavingEventHandler(object sender, CancelEventArgs e) {
            // 仍为默认值的设置也明确写出：Mono的设置提供程序会把它们存成空值，下次启动就丢了默认值
            // 先取值，UsingDefaultValue才有定论
            foreach (SettingsPropertyValue value in this.PropertyValues) {
                object current = value.PropertyValue;
                if (value.UsingDefaultValue) {
                    value.PropertyValue = current;
                }
            }
        }
    }
}
