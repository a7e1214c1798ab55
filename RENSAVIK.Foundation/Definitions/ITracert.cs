using System.Collections.Generic;

namespace RENSAVIK.Foundation.Definitions
{
    /// <summary>
    /// One trace job. HopsList reflects the hops found so far, and HopAdded reports each new hop as
    /// it is added.
    /// </summary>
    public interface ITracert
    {
        /// <summary>
        /// Получить список всех скачков трассировки на текущий момент
        /// </summary>
        List<TraceHop> HopsList { get; }

        /// <summary>
        /// Выполнить задание трассировки
        /// </summary>
        /// <param name="settings">Настройки сессии для расчета задания</param>
        /// <returns>Результат выполнения задания</returns>
        bool DoTrace(SessionSettings settings);

        /// <summary>
        /// Принудительно отменить задание трассировки
        /// </summary>
        void Cancel();

        /// <summary>
        /// Возвращает признак достижения трейсом точки назначения
        /// </summary>
        bool DoesTargetPointReached { get; }

        /// <summary>
        /// Возвращает признак отмены задания
        /// </summary>
        bool IsCanceled { get; }

        /// <summary>
        /// Возвращает признак выполнения задания
        /// </summary>
        bool IsCompleted { get; }

        event System.EventHandler<ItemEventArgs<TraceHop>> HopAdded;
    }
}
