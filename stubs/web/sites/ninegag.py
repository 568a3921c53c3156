"""Stand-in for 9GAG TV (9gag.tv): post pages whose player names a YouTube video
(data-external-provider="1", data-external-id); the YouTube stand-in serves those videos. The
extension has no search."""
from html import escape
from server import site, catalogue, reply

VIDEOS = catalogue('9gag')
VIDEOS += [
    {'id': 'aKqRw1', 'title': 'Dancing Parrot Compilation', 'description': 'Parrots that can dance.', 'youtube': 'ngParrot001'},
    {'id': 'aKqRw2', 'title': 'Sleepy Kitten Fails', 'description': 'Kittens falling asleep.', 'youtube': 'ngKitten002'},
]
catalogue('youtube').extend({'id': v['youtube'], 'title': v['title'], 'description': v['description']} for v in VIDEOS)


@site('9gag.tv', 'www.9gag.tv')
def ninegag(req):
    # /p/{id} or /p/{id}/{slug}
    v = next((v for v in VIDEOS if (req.path + '/').startswith('/p/%s/' % v['id'])), None)
    if v:
        return reply('<html><head><title>%s - 9GAG TV</title></head><body><div class="video-player" '
                     'data-external-provider="1" data-external-id="%s"></div></body></html>'
                     % (escape(v['title']), v['youtube']))
