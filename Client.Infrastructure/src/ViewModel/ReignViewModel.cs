/*
 * Wraps a domain model. Through SetCurrentReignCommand it publishes itself on
 * SelectedReignChangedEvent, so other parts of the client can react to the newly selected domain.
 */
using Client.Infrastructure.GlobalEvent;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 领域 展示集合
    /// </summary>
    public class ReignViewModel : NotificationObject
    {
        /// <summary>
        /// 领域模型业务实体
        /// </summary>
        public ReignModel Model { get; set; }

        /// <summary>
        /// 当前领域命令
        /// </summary>
        public DelegateCommand SetCurrentReignCommand { get; set; }

        /// <summary>
        /// 使用业务模型初始化
        /// </summary>
        public void FillWithModel(ReignModel model)
        {
            this.Model = model;

            // The command exists only after this call, so it is null before FillWithModel runs;
            // each call replaces it with a new command.
            SetCurrentReignCommand = new DelegateCommand(SelectReign);
        }

        /// <summary>
        /// 选择当前领域（发布当前领域变化消息）
        /// </summary>
        private void SelectReign()
        {
            _eventAggregator.GetEvent<SelectedReignChangedEvent>().Publish(this);
        }

        /// <summary>
        /// 构造函数  初始化分配
        /// </summary>
        public ReignViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }
        /// <summary>
        /// 事件管理器  设置当前Reign 消息发布器
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
    }
}
