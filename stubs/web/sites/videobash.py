"""Stand-in for videobash.com, as the Videobash extension reads it: a video page
(/video_show/{slug}-{id}) whose meta tags give the title and description and whose player script
joins 'http://' + '{media address}', the media, and the search (/search?search=...)."""
import html
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('videobash')
VIDEOS += [
    {'id': '2871301', 'slug': 'cat-fails-jump', 'title': 'Cat Fails the Jump',
     'description': 'A cat misjudges the kitchen counter.'},
    {'id': '2871302', 'slug': 'dog-steals-pizza', 'title': 'Dog Steals a Pizza',
     'description': 'The dog waits until everyone looks away.'},
    {'id': '2871303', 'slug': 'cat-meets-cucumber', 'title': 'Cat Meets a Cucumber',
     'description': 'A cucumber behind the bowl does the trick.'},
]


def path(v):
    return '/video_show/%s-%s' % (v['slug'], v['id'])


def page(v):
    e = html.escape
    return reply('<html><head><title>%s - Videobash</title>\n'
                 '<meta property="og:title" content="%s">\n<meta name="description" content="%s">\n'
                 '</head><body><div id="player"></div><script type="text/javascript">\n'
                 "var video_url = 'http://' + 'www.videobash.com/media/%s.mp4';\n"
                 '</script></body></html>' % (e(v['title']), e(v['title']), e(v['description']), v['id']))


def search(query):
    items = ''.join('<li><h3><a href="http://www.videobash.com%s">%s</a></h3></li>\n' % (path(v), html.escape(v['title']))
                    for v in matching(VIDEOS, query))
    return reply('<html><body><ul class="video-list">\n%s</ul></body></html>' % items)


@site('videobash.com', 'www.videobash.com')
def videobash(req):
    if req.path == '/search':
        return search(req.query.get('search'))
    for v in VIDEOS:
        if req.path == path(v):
            return page(v)
        if req.path == '/media/%s.mp4' % v['id']:
            return media('videobash-' + v['id'], 'mp4')
    return None
